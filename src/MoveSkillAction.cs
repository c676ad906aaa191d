/*
 * Behavior-tree action that reports Success while a skill from the user's fight skill list whose
 * sub-skill has b_m 1 is in progress, and Failure otherwise. A cast event sets the flag and the
 * matching finish event clears it. Each event finds the skill's info, its rune position and the
 * sub-skill entry with that rune position before checking b_m. Listeners are added in OnAwake and
 * removed, with the flag reset, in OnBehaviorComplete.
 */
using System.Collections.Generic;
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

public class MoveSkillAction : ParameterizedAction
{
    public override void OnAwake()
    {
        Single<EventManager>.Instance.AddListener<DamageRecord>("SkillCast", SkillCast);
        Single<EventManager>.Instance.AddListener<SkillFinishParameter>("SkillFinish", SkillFinish);

        SkillInfoList = SkillHelper.GetFightSkillInfoList(GameInfo.UserInfo);
    }

    public override TaskStatus OnUpdate()
    {
        return EventReceived ? TaskStatus.Success : TaskStatus.Failure;
    }

    private void SkillCast(DamageRecord record)
    {
        // Events are ignored while the member has no AI status.
        if (AiMember.Value.AiStatus == null)
        {
            return;
        }

        var info = SkillInfoList.Find(info1 => info1.id == record.SkillId);

        if (info != null)
        {
            // A missing rune entry gives position 0; a missing skill entry gives no sub-skill, so
            // the event changes nothing.
            var runePos = StaticDatar.G.m_NSkillFw_dic.ContainsKey(info.fw) ? StaticDatar.G.m_NSkillFw_dic[info.fw].pos : 0;
            var subSkill = StaticDatar.G.m_NSkill_dic.ContainsKey(record.SkillId) ? StaticDatar.G.m_NSkill_dic[record.SkillId].Coll.FirstOrDefault(info1 => info1.r_p == runePos) : null;

            if (subSkill != null && subSkill.b_m == 1)
            {
                EventReceived = true;
            }
        }
    }

    private void SkillFinish(SkillFinishParameter parameter)
    {
        if (AiMember.Value.AiStatus == null)
        {
            return;
        }

        var info = SkillInfoList.Find(info1 => info1.id == parameter.SkillId);

        if (info != null)
        {
            var runePos = StaticDatar.G.m_NSkillFw_dic.ContainsKey(info.fw) ? StaticDatar.G.m_NSkillFw_dic[info.fw].pos : 0;
            
            var subSkill = StaticDatar.G.m_NSkill_dic.ContainsKey(parameter.SkillId) ? StaticDatar.G.m_NSkill_dic[parameter.SkillId].Coll.FirstOrDefault(info1 => info1.r_p == runePos) : null;

            if (subSkill != null && subSkill.b_m == 1)
            {
                EventReceived = false;
            }
        }
    }

    public override void OnBehaviorComplete()
    {
        Single<EventManager>.Instance.RemoveListener<DamageRecord>("SkillCast", SkillCast);
        Single<EventManager>.Instance.RemoveListener<SkillFinishParameter>("SkillFinish", SkillFinish);
        
        EventReceived = false;
    }

    #region Fields

    private List<R3FightSkillInfo> SkillInfoList;

    private bool EventReceived;

    #endregion
}

/// <summary>
/// Payload of the finish event; only SkillId is read here.
/// </summary>
public class SkillFinishParameter
{
    public CoreSprite Sprite;

    public int SkillId;

    public bool AllFinished;
}
