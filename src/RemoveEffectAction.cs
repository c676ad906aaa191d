/*
 * Removes buffs of the effect type given by parameter index 1 from the owner, and records the
 * resulting actions in the AI member's action list. With networking on, the removal message is
 * sent and the buffs are removed only when AIHelper.SendMasterMsg returns true; otherwise nothing
 * is removed here.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;


public class RemoveEffectAction : ParameterizedAction
{
	public int EffectId;

	
	//剧本中的动作
	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		if (Parameters.Count > 1)
		{
			EffectId = Parameters[1];
		}
		 
		// The base update runs before the removal, whichever branch follows, and the task always
		// succeeds.
		base.OnUpdate();
		
		// 如果要实现选中效果，其实用技能组实现最好，否则行为树的效果对其他没设置行为树的也没效果。
		if (Single<FightState>.Instance.NeedSocket())
		{
			if (AIHelper.SendMasterMsg(AiMember.Value.Owner)) //主角才发这條信息
			{
				DmAiRemoveEffect dm = new DmAiRemoveEffect(AiMember.Value.Owner.GetID(), EffectId);
				//在内部发送了报文
				OnlineMgr.GetSingle().SendSyncInfo(dm.GetMsg(), dm);
				RemoveEffect(AiMember.Value.Owner, EffectId, AiMember.Value.ActionList);
			}
		}
		else
		{
			RemoveEffect(AiMember.Value.Owner, EffectId, AiMember.Value.ActionList);
		}
		
		return TaskStatus.Success;
	}
	
	
	/// <summary>
	/// Static so the same removal can be applied from a sprite and an action list alone, without a
	/// task instance.
	/// </summary>
	public static void RemoveEffect(CoreSprite sprite, int effect_id, List<IAction> alist)
	{
		sprite.RemoveBufferByBufferType(effect_id, false, alist);
	}

}
