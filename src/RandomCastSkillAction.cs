/*
 * Picks one skill at random from the ids in the script parameters and passes it to
 * AIHelper.CastSkill once the task's delay has elapsed. It fails at once if the owner cannot use
 * skills or has no hp left.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;


public class RandomCastSkillAction : ParameterizedAction
{
	public bool UseCurForward = false;
	
	List<int> mSkillList = new List<int>();
	
	AiSkillParameters mSkillParameters = new AiSkillParameters();
	
	//剧本中的动作
	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		// 可否使用技能
		if (! AiMember.Value.Owner.CanUseSkill())
		{
			// 额外状态判断
			return TaskStatus.Failure;
		}
		// 主角死亡，技能不可用
		if(AiMember.Value.Owner.GetHp() <= 0) 
		{
			return TaskStatus.Failure;
		}
		// The list is a reused field, so it is emptied before refilling. The random pick repeats
		// on every tick, so while the delay is pending the chosen skill can change between ticks.
		mSkillList.Clear();
		//第1号参数，技能是否用当前面向
		if (Parameters.Count > 1) 
		{
			UseCurForward = (Parameters[1] == 1);
		}
		//第2个及以后的参数，从给定技能池子里，随机施放其中1个
		for (int i = 2; i < Parameters.Count;i ++)
		{
			// Ids of zero or less are skipped. If indices 2 onward are 101, 0, 205, the pool is
			// 101 and 205.
			if(Parameters[i] > 0)
			{
				mSkillList.Add(Parameters[i]);
			}
		}
		
		//随机施放：剧本中没找到技能參数，则用缺省技能表示的自己
		int skill_id = 0;

		if (mSkillList.Count > 0)
		{
			int idx = Random.Range(0, mSkillList.Count);
			skill_id = mSkillList[idx];
		}
		
		mSkillParameters.SkillId = skill_id;
		mSkillParameters.SkillLevel = 0;
		mSkillParameters.TaskId = TaskId;
		mSkillParameters.ShouldCast = false;
		mSkillParameters.ShouldAimTarget = !this.UseCurForward; // 不按当前方向释放，则朝向目标
		
		// Delay is in milliseconds, so a delay of 500 waits until half a second after the start
		// time. Until then the task reports Running.
		if(mStartTime + Delay * 0.001f <= Time.time)
		{
			BehaviorDesigner.Runtime.Tasks.TaskStatus staus = AIHelper.CastSkill(AiMember, mSkillParameters);
			if (staus == TaskStatus.Success)
			{
				// The base update runs only after a successful cast, and the cast status is passed
				// up unchanged.
				base.OnUpdate();
			}
			return staus;
		}
		return TaskStatus.Running;
	}
}
