/*
 * Defines a drive message carrying one sprite id, sent as "type|id". When that sprite exists and
 * its type is SELF, it raises a "TimeInvalid" event with the argument "dog" through the event
 * manager. It produces no actions, and Reback does nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmFindDog : IDriveMsg {

	ObscuredInt m_id;

	public DmFindDog(string _msg)
	{
		m_type = DriveMsgType.FIND_DOG;
		
		string[] str = _msg.Split('|');
		
		m_id = int.Parse(str[1]);
	}

	public DmFindDog(int _id)
	{
		m_type = DriveMsgType.FIND_DOG;

		m_id = _id;
	}

	public override string GetMsg()
	{
		return ((int)m_type).ToString() + "|" + m_id;
	}

	public override List<IAction> DoLogic()
	{
		CoreSprite cs = m_core_engine.GetSprite(m_id);

	
		if (cs != null)
		{
			if (cs.GetRawInfo().m_type == SpriteType.SELF)
			{
				Single<GameCore.EventManager>.Instance.SendEvent<string>("TimeInvalid",
					"dog");
			}
		}

		return null;
	}

	public override List<IAction> Reback(float _time)
	{
		return null;
	}

	//非法检测
	private void CheatDel(uint id, object msg)
	{

	}
}
