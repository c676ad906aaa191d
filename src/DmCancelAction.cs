/*
 * Defines a drive message that halts one sprite's movement. It is built either from a
 * "|"-separated wire string, whose second field is the sprite id, or directly from an id, and
 * GetMsg writes it back as "type|id".
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmCancelAction : IDriveMsg {

	ObscuredInt m_id;
	public DmCancelAction(string _msg)
	{
		m_type = DriveMsgType.CANCEL_ACTION;
	
		string[] str = _msg.Split('|');
		
		m_id = int.Parse(str[1]);
	}

	public DmCancelAction(int _id)
	{
		m_type = DriveMsgType.CANCEL_ACTION;

		m_id = _id;
	}

	public override string GetMsg()
	{
		return ((int)m_type).ToString() + "|" + m_id.ToString();
	}

	public override List<IAction> DoLogic()
	{
        // Only stops the core sprite. No follow-up action is produced, so null is returned instead
        // of a list.
        m_core_engine.GetSprite(m_id).StopMove();
		return null;
	}

	public override List<IAction> Reback(float _time)
	{
		UnityEngine.Debug.LogWarning("DmCancel Reback!");
		return null;
	}

}
