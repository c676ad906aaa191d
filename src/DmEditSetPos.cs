/*
 * Drive message that moves an existing sprite, found by its id, to a stored position and facing;
 * it produces no actions, so it returns an empty list.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmEditSetPos : IDriveMsg
{
	int m_id;
	Vector3 m_pos;
	Vector3 m_for;

	public DmEditSetPos(int _id, Vector3 _pos, Vector3 _for)
	{
		m_type			=DriveMsgType.EDIT_SET_POS;
		m_id			=_id;
		m_pos			=_pos;
		m_for			=_for;
	}

	public override List<IAction> DoLogic()
	{
		m_core_engine.GetSprite(m_id).SetPos(m_pos);
		m_core_engine.GetSprite(m_id).SetFoward(m_for);
		return new List<IAction>();
	}
}
