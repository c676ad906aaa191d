/*
 * Drive message that makes a sprite use its god ability at a position and facing, with an optional
 * target. The numeric constructor captures the shared random index and rounds the vectors. GetMsg
 * writes the pipe-separated form that the string constructor parses back. DoLogic restores the
 * random index before it calls the sprite.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmUseGod : IDriveMsg
{
	ObscuredInt		m_rindex;
	ObscuredInt		m_id;
	ObscuredInt		m_target_id;
	Vector3			m_pos;
	Vector3			m_forward;

	public DmUseGod( string _msg )
	{
		m_type		=DriveMsgType.USE_GOD;

		string[] des=_msg.Split('|');
		m_rindex	=int.Parse(des[1]);
		m_id		=int.Parse(des[2]);
		m_target_id	=int.Parse(des[3]);
		m_pos		=R3SkillUtiliy.GetVec3FromStr(des[4]);
		m_forward	=R3SkillUtiliy.GetVec3FromStr(des[5]);
	}

	public DmUseGod( int _id, int _target_id, Vector3 _pos, Vector3 _for )
	{
		m_type		=DriveMsgType.USE_GOD;
		m_rindex	=DRandomer.Single().GetIndex();

		m_id		=_id;
		m_target_id	=_target_id;

		// Each component is rounded to one decimal, e.g. 3.27 becomes 3.3, so the stored vectors
		// are already coarse before GetMsg writes them.
		_pos.x		=float.Parse(_pos.x.ToString("0.0"));
		_pos.y		=float.Parse(_pos.y.ToString("0.0"));
		_pos.z		=float.Parse(_pos.z.ToString("0.0"));
		_for.x		=float.Parse(_for.x.ToString("0.0"));
		_for.y		=float.Parse(_for.y.ToString("0.0"));
		_for.z		=float.Parse(_for.z.ToString("0.0"));
		m_pos		=_pos;
		m_forward	=_for;
	}

	public override string GetMsg()
	{
		return 	((int)m_type).ToString()
				+"|"+m_rindex.ToString()
				+"|"+m_id.ToString()
				+"|"+m_target_id.ToString()
				+"|"+R3SkillUtiliy.GetStrFromeVec3(m_pos)
				+"|"+R3SkillUtiliy.GetStrFromeVec3(m_forward);
	}

	public override List<IAction> DoLogic()
	{
		// Restoring the index captured at creation makes random draws during the ability start
		// from the same point wherever this message runs.
		DRandomer.Single().SetIndex((int)m_rindex);

		List<IAction> ret_value=new List<IAction>();

		CoreSprite go=m_core_engine.GetSprite((int)m_id);

		// An unknown sprite id returns an empty action list rather than failing.
		if(go==null)
			return ret_value;

		go.UseGod(m_core_engine,ret_value,m_pos,m_forward,(int)m_target_id);
		return ret_value;
	}
}
