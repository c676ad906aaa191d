/*
 * Builds a temporary skill object from configuration to pick a target and a time limit, then on
 * each update turns the owner toward that target whenever it moves and queues a matching rotation
 * action. Only outside code setting RecieveFinishEvent completes it.
 */
using UnityEngine;

public class AimTargetProcess : WaitProcess
{
    SharedCoreAiBaseMember mAiMember;
    AiSkillParameters mParameter;
    CoreSprite mTarget=null;

    Vector3 mLastTargetPos = Vector3.zero;

    public bool RecieveFinishEvent = false;

    public AimTargetProcess()
    {
    }

    public AimTargetProcess(float duration) :
        base(duration)
    {
    }

    public AimTargetProcess(SharedCoreAiBaseMember aiMember, AiSkillParameters parameter)
    {
        mAiMember = aiMember;
        mParameter = parameter;
        mTarget = null;

        // 读取技能配置
        JDNSkill skill = StaticDatar.GetSingle().m_NSkill_dic.ContainsKey(parameter.SkillId) ? StaticDatar.GetSingle().m_NSkill_dic[parameter.SkillId] : null;
        // An unknown SkillId leaves mTarget null and sets no timeout, so Update never turns the
        // owner.
        if (skill != null)
        {
            // Enumerable.First throws if skill.Coll is empty.
            CoreSkill csSkill = new CoreSkill(new R3FightSkillInfo { id = skill.id, fw = parameter.RuneId, lv = parameter.SkillLevel }, System.Linq.Enumerable.First(skill.Coll), aiMember.Value.Owner);
            JDNSkillSub rawData = csSkill.GetRawdata();
            mTarget = csSkill.AiGetTarget();
            SetTimeout(rawData.qy + rawData.hy);
        }
    }

    public CoreSprite Caster
    {
        get{return mAiMember.Value.Owner;}
    }

    public int SkillId
    {
        get{return mParameter.SkillId;}
    }

    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);

        // Since mLastTargetPos starts at Vector3.zero, a target standing exactly at the origin is
        // not faced until it moves.
        if (mTarget != null && mLastTargetPos != mTarget.GetPos())
        {
            mLastTargetPos = mTarget.GetPos();
            Vector3 dir = mTarget.GetPos() - mAiMember.Value.Owner.GetPos();
            mAiMember.Value.Owner.SetFoward(dir);
            RaChangeRot changeRot = new RaChangeRot(mAiMember.Value.Owner.GetID(), dir, mParameter.RPS);
            mAiMember.Value.ActionList.Add(changeRot);
        }
    }

    public override bool IsFinished()
    {
        // This override does not check the timeout set in the constructor.
        return RecieveFinishEvent;
    }
}
