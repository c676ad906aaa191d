/*
 * Returns the AI to a fresh state: it resets status, damage checkers and hate list, sets the mode
 * to SKILL and clears queued actions. With networking on, the reset is also broadcast when
 * SendMasterMsg allows, but the local reset happens regardless.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class ResetAiStatusAction : ParameterizedAction
{
	
	//剧本中的动作
	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		base.OnUpdate();
		AiMember.Value.ResetAiStatus();
		AiMember.Value.DamageCheckers.Clear();
		
		AiMember.Value.Hater.Reset();
		
		// 重置AI，清除mode之类
		AiMember.Value.Mode = CoreAiNormal.Mode.SKILL;
		
		AiMember.Value.ActionList.Clear();
		
		if (Single<FightState>.Instance.NeedSocket())
		{
			if (AIHelper.SendMasterMsg(AiMember.Value.Owner))
			{
				DmAiResetStatus dm = new DmAiResetStatus(
					AiMember.Value.Owner.GetID(), AiMember.Value.AiStatus.StateId);
				OnlineMgr.GetSingle().SendSyncInfo(dm.GetMsg(), dm);
			}
		}
		
		return TaskStatus.Success;
	}


}
