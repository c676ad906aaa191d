/*
 * Records skill casts and damage as pooled DamageRecord objects, publishes them as "SkillCast" and
 * "SkillDamage" events for the AI conditions, and returns them to the pool at once. It also holds
 * the active aim-target processes and advances them on each Update until FinishSkill removes them.
 */
using GameCore;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;

/// <summary>
/// 伤害记录
/// </summary>
public class DamageRecord
{
	/// <summary>
	/// 发起伤害相关者
	/// </summary>
	public CoreSprite Caster;
	/// <summary>
	/// 伤害
	/// </summary>
	public float Damage;
	/// <summary>
	/// 伤害类型
	/// </summary>
	public HurtValueType Type;
	/// <summary>
	/// 命中状态
	/// </summary>
	public AttackState HitState;
	/// <summary>
	/// 释放技能
	/// </summary>
	public int SkillId;
	/// <summary>
	/// 发生时间
	/// </summary>
	public float Time;
	/// <summary>
	/// 帧计数
	/// </summary>
	public int FrameCount;
}

/// <summary>
/// 效果事件记录
/// </summary>
public class EffectRecord
{
	/// <summary>
	/// 触发角色Id
	/// </summary>
	public int PlayerId;
	/// <summary>
	/// 效果Id
	/// </summary>
	public int EffectId;
	/// <summary>
	/// 是否开始（离开）
	/// </summary>
	public bool IsEnter;
	/// <summary>
	/// 帧计数
	/// </summary>
	public int FrameCount;
}

/// <summary>
/// 施放技能的记录
/// </summary>
public class BattleStatistics
{
	public void CastSkill(CoreSprite caster, int skillId)
	{
		if (caster == null)
		{
			return;
		}
		// The record goes back to the pool as soon as SendEvent returns, so handlers should read
		// its fields during the call and not keep it. Damage, Type and HitState are not set here
		// and keep whatever the pooled instance held; the SkillCast handlers shown read only
		// Caster and SkillId.
		DamageRecord record = ObjectPool.Get<DamageRecord>();
		record.Caster = caster;
		record.SkillId = skillId;
		record.Time = Time.time;
		record.FrameCount = 0;
		Single<EventManager>.Instance.SendEvent("SkillCast", record);
		ObjectPool.Return(record);
	}

	#region AimType

	/// <summary>
	/// Each entry is updated every frame by Update until FinishSkill removes it.
	/// </summary>
	private List<AimTargetProcess> mAimTargetProcesses = new List<AimTargetProcess>();

	public void AddAimProcess(AimTargetProcess process)
	{
		mAimTargetProcesses.Add (process);
	}

	public void Update(float deltaTime)
	{
		for (int i = 0; i < mAimTargetProcesses.Count; ++i) 
		{
			mAimTargetProcesses [i].Update (deltaTime);
		}
	}

	/// <summary>
	/// This scratch list is reused on each FinishSkill call so that matches are collected first and
	/// removed afterwards, which keeps mAimTargetProcesses unchanged while the first loop walks it
	/// by index.
	/// </summary>
	private List<AimTargetProcess> mRemoveProcesses = new List<AimTargetProcess>();
	/// <summary>
	/// 技能结束
	/// </summary>
	public void FinishSkill(CoreSprite caster, int skillId, bool all_finish)
	{
		mRemoveProcesses.Clear();
		for (int i = 0; i < mAimTargetProcesses.Count; ++i) 
		{
			var process = mAimTargetProcesses [i];
			// Every process with the same caster and skill is matched, so several processes for
			// one cast are all flagged and dropped together.
			if (process.Caster == caster && process.SkillId == skillId)
			{
				process.RecieveFinishEvent = true;
				mRemoveProcesses.Add(process);
			}
		}

		for (int i = 0; i < mRemoveProcesses.Count; ++i)
		{
			mAimTargetProcesses.Remove(mRemoveProcesses[i]);
		}
	}

	#endregion

	/// <summary>
	/// 单位受到伤害
	/// </summary>
	public void TakeDamage(CoreSprite caster, float damage, HurtValueType damageType, AttackState attackState, int skillId)
	{
		if (caster == null)
		{
			return;
		}
		DamageRecord record = ObjectPool.Get<DamageRecord>();
		record.Caster = caster;
		record.Damage = damage;
		record.Type = damageType;
		record.HitState = attackState;
		record.SkillId = skillId;
		record.Time = Time.time;
		// FrameCount is always reset to 0 here, so a pooled record never keeps a frame count from
		// an earlier use.
		record.FrameCount = 0;
		Single<EventManager>.Instance.SendEvent("SkillDamage", record);
		ObjectPool.Return(record);
	}
}
