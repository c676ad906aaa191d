/*
 * Behaviour-tree condition that succeeds when the owner casts, hits or misses with a given skill.
 * OnAwake reads its parameters and subscribes to the "SkillCast" and "SkillDamage" events; the
 * handlers set flags on the AiTaskLimit for TaskId when the caster and skill match, and OnUpdate
 * turns those flags into Success, Running or Failure. OnEnd and OnBehaviorComplete clear the
 * flags, and OnBehaviorComplete also unsubscribes.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;
using UnityEngine;

/// <summary>
/// 自身是否释放技能
/// Param1 : 技能Id
/// Param2 : 释放状态 ( 0 Cast 施放，1 Hit 命中，2 Miss 施放Miss) 
/// Param3: 延迟（毫秒）
/// </summary>
public class SelfCastSkillCondition : ParameterizedConditional
{
	public int SkillId;
	public int HitState;
	public float Delay;
	private float mDelayEndTime = -1;

	public override void OnAwake()
	{
		if (Parameters.Count > 0)
		{
			SkillId = Parameters [0];
		}
		if (Parameters.Count > 1)
		{
			HitState = Parameters [1];
		}
		if (Parameters.Count > 2)
		{
			// The delay parameter is in milliseconds, so 500 becomes 0.5 seconds.
			Delay = Parameters [2] * 0.001f;
		}
		Single<EventManager>.Instance.AddListener<DamageRecord>("SkillCast", SkillCast);
		Single<EventManager>.Instance.AddListener<DamageRecord>("SkillDamage", SkillDamage);
	}

	public override TaskStatus OnUpdate()
	{
		AiTaskLimit taskLimit = AiMember.Value.AiStatus.GetAiTaskLimit (TaskId);
		switch (HitState)
		{
		//Cast施放
		case 0:
			// A received cast starts the delay window and clears the flag, so one cast is counted
			// only once.
			if (taskLimit.EventReceived) 
			{
				mDelayEndTime = Time.time + Delay;
				taskLimit.EventReceived = false;
			}
			// A value of -1 means no delay is pending; in that case the task falls through to
			// Failure.
			if (mDelayEndTime > 0)
			{
				if (Time.time < mDelayEndTime)
				{
					return TaskStatus.Running;
				}
				else
				{
					// The window is closed before Success is returned, so the next Success needs
					// another cast event.
					mDelayEndTime = -1;
					return TaskStatus.Success;
				}
			}
			break;
		//Hit 命中状态
		case 1:
			// Hit and miss both read DamageEventReceived without clearing it here; SkillDamage
			// decides which hits set it, and OnEnd clears it.
			if (taskLimit.DamageEventReceived)
			{
				return TaskStatus.Success;
			}
			break;
		//Miss 效果Miss
		case 2:
			if (taskLimit.DamageEventReceived)
			{
				return TaskStatus.Success;
			}
			break;
		}
		return TaskStatus.Failure;
	}

	/// <summary>
	/// 技能施放
	/// </summary>
	private void SkillCast(DamageRecord record)
	{
		if (AiMember.Value.AiStatus == null)
		{
			return;
		}
		if (AiMember.Value.Owner == null)
		{
			return;
		}
		int sid = record.Caster.GetRawInfo().IsMonster() ? record.Caster.GetRawInfo().sid : 0;
		if (record.Caster == AiMember.Value.Owner && record.SkillId == SkillId && (HitState == 0))
		{
			AiTaskLimit taskLimit = AiMember.Value.AiStatus.GetAiTaskLimit (TaskId);
			taskLimit.EventReceived = true;
		}
	}

	/// <summary>
	/// 伤害计算
	/// </summary>
	private void SkillDamage(DamageRecord record)
	{
		if (AiMember.Value.AiStatus == null)
		{
			return;
		}
		if (AiMember.Value.Owner == null)
		{
			return;
		}
		int sid = record.Caster.GetRawInfo().IsMonster() ? record.Caster.GetRawInfo().sid : 0;
		bool hitState = false;
		switch (HitState)
		{
		//Cast施放
		case 0:
			hitState = false;
			break;
		//Hit 命中状态
		case 1:
			// Any result other than MISS or DODGE counts as a hit.
			hitState = (record.HitState != AttackState.MISS && record.HitState != AttackState.DODGE);
			break;
		//Miss 效果Miss
		case 2:
			// Because && binds tighter than ||, this counts MISS, DODGE, or a NORMAL result that
			// did zero damage; a NORMAL hit for 12 damage does not count.
			hitState = (record.HitState == AttackState.MISS || record.HitState == AttackState.DODGE || record.HitState == AttackState.NORMAL && record.Damage == 0);
			break;
		}
		if (record.Caster == AiMember.Value.Owner && record.SkillId == SkillId && hitState)
		{
			AiTaskLimit taskLimit = AiMember.Value.AiStatus.GetAiTaskLimit (TaskId);
			taskLimit.DamageEventReceived = true;
		}
	}

	/// <summary>
	/// Unsubscribes both handlers, then clears the flags only if the whole chain down to TaskLimits
	/// exists, since the AI data may already be gone.
	/// </summary>
	public override void OnBehaviorComplete()
	{
		Single<EventManager>.Instance.RemoveListener<DamageRecord>("SkillCast", SkillCast);
		Single<EventManager>.Instance.RemoveListener<DamageRecord>("SkillDamage", SkillDamage);
		if (AiMember != null 
			&& AiMember.Value != null 
			&& AiMember.Value.AiStatus != null
			&& AiMember.Value.AiStatus.TaskLimits != null)
		{
			AiTaskLimit taskLimit = AiMember.Value.AiStatus.GetAiTaskLimit (TaskId);
			taskLimit.EventReceived = false;
			taskLimit.DamageEventReceived = false;
		}
	}

	public override void OnEnd ()
	{
		// Both flags are reset when the task ends so a stale event cannot make the next run
		// succeed.
		AiTaskLimit taskLimit = AiMember.Value.AiStatus.GetAiTaskLimit (TaskId);
		taskLimit.EventReceived = false;
		taskLimit.DamageEventReceived = false;
	}

}
