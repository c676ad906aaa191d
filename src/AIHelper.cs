/*
 * Lets a Behavior Designer AI task try to cast one skill. The skill data comes from StaticDatar;
 * the caster uses its own CoreSkill when it has one, or builds a temporary one. A chain of checks
 * returns Failure on the first miss, and a skill that cannot be used yet is queued once for later.
 * The caster then faces its target, the Mp change and slot are worked out, and a DmAiUseSkill is
 * built for monsters or a DmUseSkill for others. In socket fights the action is sent through
 * OnlineMgr; otherwise it runs on the local engine and its actions are appended to ActionList.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public static class AIHelper
{
    public static TaskStatus CastSkill(this SharedCoreAiBaseMember aiMember, AiSkillParameters parameter)
    {
        // A skill id with no entry in m_NSkill_dic logs the owning monster's sid, or -1 for other
        // sprites, and fails.
        var jDNSkill = StaticDatar.GetSingle().m_NSkill_dic.ContainsKey(parameter.SkillId) ? StaticDatar.GetSingle().m_NSkill_dic[parameter.SkillId] : null;
        if (jDNSkill == null)
        {
            var monsterId = aiMember.Value.Owner.GetRawInfo().IsMonster() ? aiMember.Value.Owner.GetRawInfo().sid : -1;
            Debug.LogErrorFormat("No specific skill id {1} - MonsterId : {0}", monsterId, parameter.SkillId);
            return TaskStatus.Failure;
        }

        CoreSkill selectedSkill = null;
        // The caster's own skill instance is preferred. Otherwise a temporary CoreSkill is built
        // from the rune and level in the parameter, using the Coll entry whose r_p matches the
        // rune or else the first entry, so Coll must not be empty.
        if (aiMember.Value.SkillList.Any((coreSkill) => coreSkill.GetId() == parameter.SkillId))
        {
            selectedSkill = aiMember.Value.SkillList.Find((coreSkill) => coreSkill.GetId() == parameter.SkillId);
        }
        else
        {
            var fightSkillInfo = new R3FightSkillInfo();
            fightSkillInfo.id = jDNSkill.id;
            fightSkillInfo.fw = parameter.RuneId;
            fightSkillInfo.lv = parameter.SkillLevel;
            var skillSubJson = jDNSkill.Coll.Any((info) => info.r_p == parameter.RuneId) ? jDNSkill.Coll.Find((info) => info.r_p == parameter.RuneId) : jDNSkill.Coll.First();
            selectedSkill = new CoreSkill(fightSkillInfo, skillSubJson, aiMember.Value.Owner);
        }

        var selectedSkillData = selectedSkill.GetRawdata();
        // When the owner id is not 0, or auto fight is off, or half-auto is on, aiming is turned
        // off for every action type except NORMAL, MOVE_TAKE and NO_MOVE_TAKE.
        if (aiMember.Value.Owner.GetID() != 0 || !Single<FightState>.Instance.IsAutoFight || Single<FightState>.Instance.IsHalfAuto)
        {
            var roleSkillActionType = (SkillActionType)selectedSkill.GetRawdata().a_t;
            if (parameter.ShouldAimTarget && roleSkillActionType != SkillActionType.NORMAL
               && roleSkillActionType != SkillActionType.MOVE_TAKE
               && roleSkillActionType != SkillActionType.NO_MOVE_TAKE)
            {
                parameter.ShouldAimTarget = false;
            }
        }

        // A dead caster may cast only when b_d_u is nonzero.
        if (selectedSkillData.b_d_u == 0 && aiMember.Value.Owner.GetHp() <= 0)
        {
            return TaskStatus.Failure;
        }

        CoreSprite tagSprite = selectedSkill.AiGetTarget();
        if (tagSprite == null && parameter.ShouldAimTarget)
        {
            return TaskStatus.Failure;
        }

        // A target is required even when not aiming, since it is still set as the owner's target
        // below.
        if (tagSprite == null)
        {
            return TaskStatus.Failure;
        }

        // A dead target is accepted only when b_t_d equals 1.
        if (tagSprite.GetHp() <= 0 && selectedSkill.GetRawdata().b_t_d != 1)
        {
            return TaskStatus.Failure;
        }

        if (!aiMember.Value.Owner.CanUseSkill(selectedSkillData))
        {
            // A skill that cannot be used yet is queued at most once per SkillId. The queued copy
            // comes from ObjectPool, so the caller's parameter object is not kept.
            if (parameter.ShouldCast && aiMember.Value.AiStatus.ShouldCastQueue.All(skillParam => skillParam.SkillId != parameter.SkillId))
            {
                var newParam = ObjectPool.Get<AiSkillParameters>();
                newParam.SkillId = parameter.SkillId;
                newParam.SkillLevel = parameter.SkillLevel;
                newParam.RuneId = parameter.RuneId;
                newParam.CheckRes = parameter.CheckRes;
                newParam.ShouldAimTarget = parameter.ShouldAimTarget;
                newParam.ShouldCast = parameter.ShouldCast;
                newParam.TaskId = parameter.TaskId;
                newParam.RPS = parameter.RPS;
                aiMember.Value.AiStatus.ShouldCastQueue.Enqueue(newParam);
            }
            return TaskStatus.Failure;
        }

        aiMember.Value.Owner.SetTarget(tagSprite);
        // When not aiming, tagSprite becomes null from here on, so no turn is made and the message
        // carries target id -1.
        tagSprite = parameter.ShouldAimTarget ? tagSprite : null;

        if (tagSprite != null)
        {
            // The direction is flattened onto the ground plane before normalizing. An owner at
            // (0,0,0) and a target at (3,5,4) give (3,0,4), which normalizes to (0.6,0,0.8).
            Vector3 dir = tagSprite.GetPos() - aiMember.Value.Owner.GetPos();
            dir.y = 0;
            dir.Normalize();
            aiMember.Value.Owner.StopMove();
            aiMember.Value.Owner.SetFoward(dir);
        }

        var ownerSprite = aiMember.Value.Owner;
        int mpChange = 0;
        int slot = 0;

        // mpChange and slot stay 0 unless c_r is positive and Mp is at least c_m. If b_c_a is 1,
        // mpChange takes all Mp; otherwise Mp is capped at c_ma, so Mp 7 with c_ma 5 gives 5. slot
        // is then GetSlot(mpChange). When ResOk fails but CheckRes is false, the Mp check still runs.
        if (selectedSkillData.c_r > 0)
        {
            if (!selectedSkill.ResOk() && parameter.CheckRes)
            {
                return TaskStatus.Failure;
            }
            else if (ownerSprite.GetMp() >= selectedSkillData.c_m)
            {
                if (selectedSkillData.b_c_a == 1)
                {
                    mpChange = ownerSprite.GetMp();
                }
                else
                {
                    mpChange = (int)Mathf.Min((float)ownerSprite.GetMp(), selectedSkillData.c_ma);
                }

                slot = ownerSprite.GetSlot(mpChange);
            }
        }

        IDriveMsg dmAiUseSkill;
        Vector3 aimfoward = ownerSprite.GetFowrad();

        // An owner with no stored forward uses its client GameObject's forward instead.
        if (aimfoward == Vector3.zero)
        {
            var cSprite = God.GetSingle().GetEngine().Clienter.GetSprite(ownerSprite.GetID());
            aimfoward = cSprite.GetGo().transform.forward;
        }

        // Monster messages carry no Mp change or slot. When RPS is positive, an AimTargetProcess is
        // also added to the AI statistics.
        if (ownerSprite.GetRawInfo().IsMonster())
        {
            dmAiUseSkill = new DmAiUseSkill(ownerSprite.GetID(), selectedSkill.GetId(), (tagSprite != null ? tagSprite.GetID() : -1), ownerSprite.GetPos(),
                                                     aimfoward, God.GetSingle().GetEngine().Clienter);
            if (parameter.RPS > 0)
            {
                CoreAiBrain.Statistics.AddAimProcess(new AimTargetProcess(aiMember, parameter));
            }
        }
        else
        {
            dmAiUseSkill = new DmUseSkill(ownerSprite.GetID(), selectedSkill.GetId(), slot, mpChange,
                                                     (tagSprite != null ? tagSprite.GetID() : -1), ownerSprite.GetPos(),
                                                     aimfoward, God.GetSingle().GetEngine().Clienter);
        }


        // In socket fights the message is sent only when OnlineMgr can sync and this client is the
        // one that sends for this sprite. Otherwise the method returns Success without acting and
        // skips the guide checkpoint. Fights without a socket run the logic directly on this
        // member's core engine.
        if (Single<FightState>.Instance.NeedSocket())
        {
            if (OnlineMgr.GetSingle().CanSync() && SendMasterMsg(aiMember.Value.Owner))
            {   
                OnlineMgr.GetSingle().SendSyncInfo(dmAiUseSkill.GetMsg(), dmAiUseSkill);
            }
            else
            {
                return TaskStatus.Success;
            }
        }
        else
        {
            dmAiUseSkill.BoundCoreEngine(aiMember.Value.CoreEngine);
            aiMember.Value.ActionList.AddRange(dmAiUseSkill.DoLogic());
        }
        if (Single<GuideCenter>.Instance.IsInForceGuide)
        {
            Single<GuideCenter>.Instance.CheckPoint("Fb_skill_" + parameter.SkillId);
        }

        return TaskStatus.Success;
    }

    public static bool SendMasterMsg(CoreSprite sprite)
    {
        // The player's own hero (SELF) sends only in auto fight, while monsters and robots send
        // only from the client where isMaster is true.
        return (sprite.GetRawInfo().m_type == SpriteType.SELF && Single<FightState>.Instance.IsAutoFight) ||
            (sprite.GetRawInfo().IsMonster() && Single<FightState>.Instance.isMaster) ||
            (sprite.GetRawInfo().is_robot && Single<FightState>.Instance.isMaster);
    }
}
