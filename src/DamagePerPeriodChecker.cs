/*
 * Collects the damage its owner takes while the AI is in one state, keeping only damage kinds that
 * match DamageType, and compares the sum of the damage from the last Period seconds against a
 * threshold. The fields come from a PeriodDamageCondition and an AiTaskLimit when the checker is
 * built; TakeDamage adds records, IsPassed drops old ones and evaluates, and ClearRecords empties
 * the list.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

/// <summary>
/// 输出检查器
/// </summary>
public class DamagePerPeriodChecker
{
	public int TaskId;
	public int StateId;
	public float Period;
	public CheckDamageType DamageType;
	public CompareType Operation;
	public int Damage;

	private CoreAiBaseMember mAiMember;
	/// <summary>
	/// 记录拥有者的伤害
	/// </summary>
	private List<DamageRecord> mDamageRecords = new List<DamageRecord>();

	public DamagePerPeriodChecker(PeriodDamageCondition conditional, AiTaskLimit taskLimit)
	{
		mAiMember = conditional.AiMember.Value;
		TaskId = conditional.TaskId;
		StateId = taskLimit.StateId;
		Period = conditional.Period;
		DamageType = conditional.DamageType;
		Operation = conditional.Operation;
		Damage = conditional.Damage;
	}

	public void TakeDamage(CoreSprite attacker, float damage, HurtValueType damageType, AttackState attackState, int skillId)
	{
		// Damage is recorded only while the AI is in the state captured from the task limit when
		// the checker was built.
		if (mAiMember.AiStatus.StateId != StateId)
		{
			return;
		}
		DamageRecord record = ObjectPool.Get<DamageRecord>();
		record.Caster = attacker;
		record.Damage = damage;
		record.Type = damageType;
		record.HitState = attackState;
		record.SkillId = skillId;
		record.Time = Time.time;
		record.FrameCount = 0;
		switch (damageType)
		{
		case HurtValueType.PHY:
			if (DamageType == CheckDamageType.Physic || DamageType == CheckDamageType.All)
			{
				mDamageRecords.Add(record);
			}
			break;
		case HurtValueType.MAGIC:
			if (DamageType == CheckDamageType.Magic || DamageType == CheckDamageType.All)
			{
				mDamageRecords.Add(record);
			}
			break;
		// True damage is kept whatever DamageType is set to; physical and magic damage are kept
		// only when DamageType names them or is All.
		case HurtValueType.TRUE:
			mDamageRecords.Add(record);
			break;
		}
	}

	public bool IsPassed()
	{
		//释放过期记录
		for (int i = 0; i < mDamageRecords.Count; ++i)
		{
			var record = mDamageRecords [i];
			// A record expires once it is older than Period seconds: with Period 3 and Time.time
			// 10, a record from 6.5 is 3.5 seconds old and is returned to the pool. RemoveAll
			// below uses the same test, so exactly the returned records leave the list.
			if (Time.time - record.Time > Period)
			{
				ObjectPool.Return(record);
			}
		}
		mDamageRecords.RemoveAll((DamageRecord record) =>
		{
            return Time.time - record.Time > Period;
        });
		float totalDamage = 0;
		for (int i = 0; i < mDamageRecords.Count; ++i)
		{
			totalDamage += mDamageRecords[i].Damage;
		}
		// The sum is compared with Damage: records of 40 and 70 give 110, which passes Greater 100
		// but fails Less 100. An Operation not listed falls through to false.
		switch (Operation)
		{
		case CompareType.Equal:
			if (totalDamage == Damage)
			{
				return true;
			}
			break;
		case CompareType.Greater:
			if (totalDamage > Damage)
			{
				return true;
			}
			break;
		case CompareType.Less:
			if (totalDamage < Damage)
			{
				return true;
			}
			break;
		case CompareType.EqualGreater:
			if (totalDamage >= Damage)
			{
				return true;
			}
			break;
		case CompareType.EqualLess:
			if (totalDamage <= Damage)
			{
				return true;
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// Every record still held goes back to the pool before the list is emptied.
	/// </summary>
	public void ClearRecords()
	{
		foreach (var record in mDamageRecords)
		{
			ObjectPool.Return(record);
		}
		mDamageRecords.Clear();
	}
}
