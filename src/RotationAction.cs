/*
 * Turns the owner by a given angle, measured either from its current facing or from world right.
 * It sets the logic sprite's facing and queues a RaChangeRot that gets 0 for an instant turn and
 * 360 otherwise. Parameters give the delay in milliseconds, the angle, the reference and the
 * instant flag. With networking on, only a sender approved by SendMasterMsg broadcasts the turn
 * and applies it. The static Rotation takes plain ints, so the same steps can run from a sprite id
 * alone.
 */
using UnityEngine;
using System.Collections.Generic;


public class RotationAction : ParameterizedAction
{
	public int Distance = 10;
	public bool IsImmediate = false;
	
	public int Degree;
	public bool IsRelative = true;
	
	//剧本中的动作
	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		//0=延迟(ms)
		if (Parameters.Count > 0)
		{
			Delay = Parameters[0];
		}
		// 1=角度
		if (Parameters.Count > 1)
		{
			Degree = Parameters[1];
		}
		
		// 2=0表示相对当前朝向，1表示绝对方向
		if (Parameters.Count > 2)
		{
			// A parameter of 0 means relative, and that becomes face 1 in both the message and
			// Rotation.
			IsRelative = Parameters[2] == 0;
		}
		
		// 3= 0表示漫慢转，1表示立刻转
		if (Parameters.Count > 3)
		{
			IsImmediate = Parameters[3] == 1;
		}	
		
		
		if (Single<FightState>.Instance.NeedSocket())
		{
			if (AIHelper.SendMasterMsg(AiMember.Value.Owner)) //主角才发这條信息
			{
				// int sprite_id, int right_now, int _degree, int face
				DmAiRotate dm = new DmAiRotate(AiMember.Value.Owner.GetID(), IsImmediate ? 1 : 0, Degree, IsRelative ? 1 : 0);
				//在内部发送了报文
				OnlineMgr.GetSingle().SendSyncInfo(dm.GetMsg(), dm);
			
				List<IAction> list = Rotation(AiMember.Value.Owner.GetID(), IsImmediate ? 1 : 0, Degree, IsRelative ? 1 : 0);
				AiMember.Value.ActionList.AddRange(list);
			}
		}
		else
		{
			List<IAction> list = Rotation(AiMember.Value.Owner.GetID(), IsImmediate ? 1 : 0, Degree, IsRelative ? 1 : 0);
			AiMember.Value.ActionList.AddRange(list);
		}
		
		return base.OnUpdate(); 
	}

	// 逻辑同一个方法要用在远程服务器上的。
	public static List<IAction> Rotation(int id, int right_now, int _degree, int face)
	{
		List<IAction> list = new List<IAction>();
		Vector3 vector = Vector3.zero;
		if(face == 1)
		{
			// 以当前朝向开始拨动
			vector = God.GetSingle().GetEngine().Core.GetSprite(id).GetFowrad();
			
			// 如果逻辑帧里没有朝向，就用场景飞物体的朝向
			if (vector == Vector3.zero)
			{
				ClientSprite sprite  = God.GetSingle().GetEngine().Clienter.GetSprite(id);
				vector = sprite.GetGo().transform.forward;
			}
		}
		else
		{
			vector = Vector3.right;
		}
		// Rotates about the vertical axis. In Unity, an absolute 90 turns world right (1,0,0) into
		// (0,0,-1).
		Vector3 newVec = Quaternion.AngleAxis(_degree, Vector3.up) * vector;
		God.GetSingle().GetEngine().Core.GetSprite(id).SetFoward(newVec);
		
		// The new facing is stored on the logic sprite first. The queued action carries the same
		// vector with 0 for an instant turn and 360 otherwise.
		if (right_now != 1)
		{
			RaChangeRot rcr = new RaChangeRot(id, newVec, 360f);
			list.Add(rcr);
		}
		else
		{
			RaChangeRot rcr = new RaChangeRot(id, newVec, 0f);
			list.Add(rcr);
		}
		
		return list;
	}

}
