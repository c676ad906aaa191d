/*
 * Drive message carrying two side scores and three status integers, plus a second pair of scores
 * kept for rollback. DoLogic pushes the current scores into the engine, and Reback pushes the back
 * scores instead. The pipe-separated string form, with the type in field 0, holds only the current
 * scores and the status values.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmUpdateScore : IDriveMsg
{
	ObscuredFloat		m_left_socre;
	ObscuredFloat		m_right_socre;

	ObscuredFloat		m_back_left;
	ObscuredFloat		m_back_right;

	ObscuredInt			m_status;
	ObscuredInt			m_gstatus;
	ObscuredInt			m_pross;

	public  DmUpdateScore( string _msg )
	{
		m_type	=DriveMsgType.UPDATE_SCORE;

		// Field 0 is the type and is skipped; fields 1 and 2 are scores and 3 to 5 are status
		// values, so a string with fewer than six fields throws.
		string[] des=_msg.Split('|');
		m_left_socre	=R3SkillUtiliy.GetFloatFromStr(des[1]);
		m_right_socre	=R3SkillUtiliy.GetFloatFromStr(des[2]);

		m_status		=int.Parse(des[3]);
		m_gstatus		=int.Parse(des[4]);
		m_pross			=int.Parse(des[5]);
	}

	public DmUpdateScore( float _left_socre, float _right_socre, float _back_left, float _back_right,int _status, int _gstatus, int _pross )
	{
		m_type					=DriveMsgType.UPDATE_SCORE;
		m_left_socre			=_left_socre;
		m_right_socre			=_right_socre;
		// Rounds to two decimals, e.g. 7.456 becomes 7.46, so the stored score equals the text
		// GetMsg writes.
		m_left_socre			=float.Parse(m_left_socre.ToString("0.00"));
		m_right_socre			=float.Parse(m_right_socre.ToString("0.00"));
		m_back_left				=_back_left;
		m_back_right			=_back_right;
		m_status				=_status;
		m_gstatus				=_gstatus;
		m_pross					=_pross;
	}

	public override string GetMsg()
	{
		return ((int)m_type).ToString()+"|"+m_left_socre.ToString("0.00")+"|"+m_right_socre.ToString("0.00")+"|"+m_status+"|"+m_gstatus+"|"+m_pross;
	}

	public override List<IAction> DoLogic()
	{
		List<IAction> ret_value = new List<IAction>();
		m_core_engine.ResetNetScore((float)m_left_socre, (float)m_right_socre, m_status, m_gstatus, m_pross,ret_value);
		return ret_value;
	}

	public override List<IAction> Reback( float _time )
	{
		Debug.LogWarning("UpdateScore Back!");

		List<IAction> ret_value = new List<IAction>();
		// Uses the back scores set by the numeric constructor; the status values are not rolled
		// back.
		m_core_engine.ResetNetScore((float)m_back_left, (float)m_back_right, m_status, m_gstatus, m_pross,ret_value);
		return ret_value;
	}
}
