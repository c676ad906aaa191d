/*
 * Shows a speech bubble above an AI sprite using a line from the AI dialog table, and for boss
 * sprites also shows a banner with the monster's name. The task reads the delay and dialog id from
 * parameters. When networking is on, only a sender approved by SendMasterMsg broadcasts the line
 * and shows it. The static Talk overloads let the same display run from a sprite id, a sprite or
 * raw text, and all of them end in OnDialog.
 */
using UnityEngine;

using ProtoBuf;
using GameCore;

/// <summary>
/// AI说话，同时它依附的场景
/// </summary>
public class TalkAction : ParameterizedAction
{
	public int DialogId;
	
	/// <summary>
	/// The bubble's height is the model's head height times this factor. Duration is both how long
	/// the bubble is shown and how long the timer waits before returning it to the pool.
	/// </summary>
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
		
		
		if (Single<FightState>.Instance.NeedSocket())
		{
			if (AIHelper.SendMasterMsg(AiMember.Value.Owner))
			{
				DmAiTalk dm = new DmAiTalk(AiMember.Value.Owner.GetID(), DialogId);
				//在内部发送了报文
				OnlineMgr.GetSingle().SendSyncInfo(dm.GetMsg(), dm);
				Talk(AiMember.Value.Owner, DialogId);
			}
		}
		else
		{
			Talk(AiMember.Value.Owner, DialogId);
		}
		
		return base.OnUpdate(); 
	}

	
	public static void Talk(int spriteId, int dialogId)
	{
		// Does nothing when the engine, its core or the sprite is missing.
		if (God.GetSingle().GetEngine() != null && God.GetSingle().GetEngine().Core != null)
		{
			CoreSprite sprite = God.GetSingle().GetEngine().Core.GetSprite(spriteId);
			if (sprite != null)
			{
				TalkAction.Talk(sprite, dialogId);
			}
		}
	}
	
	
	public static void Talk(CoreSprite sprite, int dialogId)
	{
		string strMsg = StaticDatar.G.m_AiDialog_dic.GetElement(dialogId).dialog;
		OnDialog(sprite, strMsg);
	}
	
	// 仅供外部剧情调试用
	public static void Talk(CoreSprite sprite, string _msg)
	{
		OnDialog(sprite, _msg);
	}
	
	private static void OnDialog(CoreSprite sprite, string msg)
	{
		
		// The bubble is taken from the pool before the client sprite is checked, so the null path
		// has to hand it back.
		NPCDialog dialog = Single<UnitPoolMgr>.Instance.GetInstance<NPCDialog>("NPCDialog");
		dialog.transform.parent = Single<UIHandler>.Instance.MainPanel;
		
		
		ClientSprite cs = God.GetSingle().GetEngine().Clienter.GetSprite(sprite.GetID());
		
		int model_id = sprite.GetRawInfo().model_id;
		JDmodel md = StaticDatar.G.m_model_dic.GetElement(model_id);
		
		// 出问题了
		if(cs == null)
		{
			Single<UnitPoolMgr>.Instance.Return(dialog.gameObject);
			return;
		}
		
		dialog.Show(msg, null, cs.GetGo().transform, md.head_y * OffsetFactor, Duration);
		
		Single<TimerMgr>.Instance.Wait(Duration,
		delegate() {
			Single<UnitPoolMgr>.Instance.Return(dialog.gameObject);
			return;
		}
		);
		
		// Boss进场黑底文字
		if(sprite.GetRawInfo().m_type == SpriteType.BOSS)
		{
			// Heroes look up monster id 0. Spaces in the name become hyphens in the colored banner
			// text.
			int monsterId = (sprite.IsHero() ? 0 : sprite.GetRawInfo().sid);
			JDMonster jd = StaticDatar.G.m_Monster_dic.GetElement(monsterId);
			BossAlertControl.ShowAlertMsg(string.Format("[FFFF00]{0}：[-]{1}", jd.name.Replace(" ", "-"), msg), 1.5f);
		}
	}
}
