/*
 * Kills the owner: it records a kill-self action with the negated current hp, sets hp to zero, and
 * reports the death to the engine with the owner as both victim and killer. With networking on,
 * only a sender approved by SendMasterMsg broadcasts and runs the static Suicide. Offline, the
 * same steps run inline through the AI member's engine.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;

public class SuicideAction : ParameterizedAction
{
	//剧本中的动作
	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		if (Single<FightState>.Instance.NeedSocket())
		{
			if (AIHelper.SendMasterMsg(AiMember.Value.Owner))
			{
				DmAiSuicide dm = new DmAiSuicide(AiMember.Value.Owner.GetID());
				//在内部发送了报文
				OnlineMgr.GetSingle().SendSyncInfo(dm.GetMsg(), dm);
				Suicide(AiMember.Value.Owner, AiMember.Value.ActionList);
			}
		}
		else
		{
			AiMember.Value.ActionList.Add(new RaKillSelf(AiMember.Value.Owner.GetID(), -AiMember.Value.Owner.GetHp()));
			
			AiMember.Value.Owner.UpdateHp(0);
			
			AiMember.Value.CoreEngine.SpriteDead(AiMember.Value.Owner, AiMember.Value.Owner, AiMember.Value.ActionList);
		}

		base.OnUpdate();
		
		return TaskStatus.Success;
	}
	
	
	public static void Suicide(CoreSprite sprite, List<IAction> alist)
	{
		// A sprite with no hp left is left alone. For hp 120 the recorded change is -120.
		if (sprite.GetHp() > 0)
		{
			alist.Add(new RaKillSelf(sprite.GetID(), -sprite.GetHp()));
			
			sprite.UpdateHp(0);
			God.GetSingle().GetEngine().Core.SpriteDead(sprite, sprite, alist);
		}
	}
}
