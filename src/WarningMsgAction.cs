/*
 * Pops up the AI dialog line for the dialog id in parameter index 1 through the UI handler, after
 * reading the delay from index 0. With networking on, only a sender approved by SendMasterMsg
 * broadcasts a warning message and shows the popup locally.
 */
using UnityEngine;

using ProtoBuf;
using GameCore;

/// <summary>
///  弹出固定一条数据信息
/// </summary>
public class WarningMsgAction : ParameterizedAction
{
	public int DialogId;
	
	public static float OffsetFactor = 1.5f;
	public static float Duration = 3;
	
	//剧本中的动作
	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		if (Parameters.Count > 0)
		{
			Delay = Parameters[0];
		}
		if (Parameters.Count > 1)
		{
			DialogId = Parameters[1];
		}
		
		//"弹出1条server_data.txt AiDialog.dialog字段内容"
		if (Single<FightState>.Instance.NeedSocket())
		{
			if (AIHelper.SendMasterMsg(AiMember.Value.Owner))
			{
				DmWarningMsg dm = new DmWarningMsg(DialogId);
				OnlineMgr.GetSingle().SendSyncInfo(dm.GetMsg(), dm);
				Single<UIHandler>.Instance.ShowPopView(StaticDatar.G.m_AiDialog_dic.GetElement(DialogId).dialog, -1);
			}
		}
		else
		{
			Single<UIHandler>.Instance.ShowPopView(StaticDatar.G.m_AiDialog_dic.GetElement(DialogId).dialog, -1);
		}
		
		// The base update's status becomes the task's result.
		return base.OnUpdate(); 
	}
}
