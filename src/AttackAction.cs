/*
 * Behavior-tree action that attacks with the first skill in the owner's skill list. It checks that
 * the owner can cast, lets the skill pick a target, and fails when that target is missing, dead or
 * out of range. For the player's own hero, attacks are gated on the fight page skill bar's
 * normal-attack tick. After the skill is taken it either sends a sync message in networked auto
 * fight or queues replay actions locally.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;

public class AttackAction : ParameterizedAction
{
	/// <summary>
	/// Looked up from the fight page once and then kept, so the lookup repeats only while it is
	/// still null.
	/// </summary>
	private SkillBar skillbar = null;
	/// <summary>
	/// Written into the skill bar's normal-attack tick after a hero attack; while that tick is
	/// above zero the hero skips attacking.
	/// </summary>
	private float cdTick = 0.5f;
    public override TaskStatus OnUpdate()
    {
        CoreSkill skill = AiMember.Value.Owner.GetSkillList()[0];
		
		// Set before any check, so the move distance is updated even when this update then fails.
		AiMember.Value.AiStatus.TempMoveToTarget = skill.GetSkillDis();
		
        // When b_d_u is 0 an owner with no HP fails here; any other value skips the HP check.
        if (skill.GetRawdata().b_d_u == 0)
        {
            if (AiMember.Value.Owner.GetHp() <= 0)
            {
                return TaskStatus.Failure;
            }
        }

        if (!AiMember.Value.Owner.CanUseSkill(skill.GetRawdata()))
        {
            return TaskStatus.Failure;
        }

        CoreSprite closeTarget = skill.AiGetTarget();
        // The owner's target is set before the null check, so it can be set to null.
        AiMember.Value.Owner.SetTarget(closeTarget);

        if (closeTarget == null || closeTarget.GetHp() <= 0)
        {
            // 已经死亡了。
            return TaskStatus.Failure;
        }

        // Reach is a_a in hundredths plus the target's radius: a_a 150 and radius 0.5 allow a
        // distance of up to 2.0.
        float limit = skill.GetRawdata().a_a * 0.01f + closeTarget.GetRadius();
        Vector3 dir = closeTarget.GetPos() - AiMember.Value.Owner.GetPos();

        if (dir.magnitude > limit)
        {
            return TaskStatus.Failure;
        }

		/// 如果是玩家本尊，则不能随便移动。
		if(AiMember.Value.Owner.GetRawInfo().m_type == SpriteType.HERO)
		{
			if (skillbar == null)
	        {
	            GameObject fightPage = GameCore.Single<GameCore.UIHandler>.Instance.GetPage("FightPage");
	
	            if (fightPage != null)
	            {
	                FightPage page = fightPage.GetComponent<FightPage>();
	
                    skillbar = page.GetSkillBar();
	            }
	        }
	
	        if (skillbar != null)
	        {
	            if(skillbar.m_normal_attack_tick > 0)
				{
					// A positive tick returns Success without attacking, so the node does not fail
					// while the hero waits.
					return TaskStatus.Success;
				}
					
				skillbar.m_normal_attack_tick = cdTick;
	        }
		}
        
		/// 受击判定。
        dir.Normalize();
		// Movement stops and the owner turns to face the target before the skill is taken.
		AiMember.Value.Owner.StopMove();
        AiMember.Value.Owner.SetFoward(dir);
		
        AiMember.Value.CoreEngine.TakeSkill(AiMember.Value.Owner, closeTarget, skill, 0, AiMember.Value.ActionList, true);

        // 使用技能。
        JDNSkillSub skillInfo = skill.GetRawdata();

        float recoveDly = skillInfo.qy * 0.001f;
        float beAttackedDly = skillInfo.hy * 0.001f;
        CoreSprite attacker = AiMember.Value.Owner;

        // 引导技能。
        int curMp = 0;
        int curSlot = 0;

        // Channel MP is used only when c_r is positive and the owner has at least c_m MP; b_c_a 1
        // spends all current MP, otherwise it is capped at c_ma, so 80 MP with c_ma 50 gives 50.
        // Without enough MP, curMp and curSlot stay 0.
        if (skillInfo.c_r > 0)
        {
            if (attacker.GetMp() >= skillInfo.c_m)
            {
                if (skillInfo.b_c_a == 1)
                {
                    curMp = attacker.GetMp();                    
                }
                else
                {
                    curMp = Mathf.Min(attacker.GetMp(), skillInfo.c_ma);
                }

                curSlot = attacker.GetSlot(curMp);
            }
        }

        AiMember.Value.Owner.UseSkill(skill.GetId(), skill.GetMaxCD(), curMp, skillInfo, AiMember.Value.ActionList);

        // 播放技能。
		if (Single<FightState>.Instance.NeedSocket() && Single<FightState>.Instance.IsAutoFight)
        {
            if (OnlineMgr.GetSingle().CanSync())
            {
				DmUseSkill msg = new DmUseSkill(attacker.GetID(), skill.GetId(), curSlot, curMp, closeTarget.GetID(), attacker.GetPos(), attacker.GetFowrad(), God.GetSingle().GetEngine().Clienter);
                OnlineMgr.GetSingle().SendSyncInfo(msg.GetMsg(), msg);
            }
            // Networked auto fight returns here whether or not a message was sent, skipping the
            // local replay actions, the tick reset and the base update below.
            return TaskStatus.Success;
        }

        {
			// Otherwise the cast is recorded as a use-skill action followed by a finish-move
			// action in the owner's action list.
			RaUseSkill op = new RaUseSkill(AiMember.Value.Owner.GetID(), skill.GetId(), closeTarget.GetID(), AiMember.Value.Owner.GetPos(), AiMember.Value.Owner.GetFowrad());
            AiMember.Value.ActionList.Add(op);
			
			RaFinishMove op1 = new RaFinishMove(AiMember.Value.Owner.GetID());
            AiMember.Value.ActionList.Add(op1);
			
			// skillbar is only filled in on the hero path, so other owners skip this reset.
			if (skillbar != null)
	        {
	            skillbar.m_normal_attack_tick = cdTick;
	        }
        }
		
		base.OnUpdate();

        return TaskStatus.Success;
    }
}
