/*
 * Defines a drive message that sends one sprite toward a target sprite, within a distance and for
 * a skill, and can undo that. DoLogic saves the mover's position before starting, and Reback puts
 * the sprite back there and stops it. The wire form is "type|id|target|distance|skill".
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmCloseTo : IDriveMsg {

	private ObscuredInt m_id;
	private ObscuredInt m_tagert_id;
	private ObscuredFloat m_dis;
	private ObscuredInt m_skill_id;
	
	private Vector3 m_pos_record;

	public DmCloseTo (string _msg)
	{
		m_type = DriveMsgType.CLOSE_TO;
		string[] str = _msg.Split('|');
	
		m_id = int.Parse(str[1]);
		m_tagert_id = int.Parse(str[2]);
		m_dis = R3SkillUtiliy.GetFloatFromStr(str[3]);
		m_skill_id = int.Parse(str[4]);
	}

	public DmCloseTo(int _id, int _target_id, float _dis, int _skill_id)
	{
		m_type = DriveMsgType.CLOSE_TO;
		m_id = _id;
		m_tagert_id = _target_id;
		m_dis = _dis;
		m_skill_id = _skill_id;
	}

	public override string GetMsg()
	{
		return ((int)m_type).ToString() + "|" + m_id.ToString() + "|" + m_tagert_id.ToString() + "|" + m_dis.ToString() + "|" + m_skill_id.ToString();
	}

	public override List<IAction> DoLogic()
	{
		// The position is saved before CloseTo moves the sprite, because Reback restores exactly
		// this value. If Reback runs without a prior DoLogic, the sprite is set to the default
		// zero vector.
		m_pos_record = m_core_engine.GetSprite(m_id).GetPos();
        m_core_engine.GetSprite(m_id).CloseTo(m_core_engine.GetSprite(m_tagert_id), m_dis, m_skill_id);
		RaCloseTo action = new RaCloseTo(m_id, m_tagert_id);
		return _MakeSingleAction(action);
	}

	public override List<IAction> Reback(float _time)
	{
		UnityEngine.Debug.LogWarning("CloseTo ReBack!");
		
		m_core_engine.GetSprite(m_id).SetPos(m_pos_record);
		m_core_engine.GetSprite(m_id).StopMove();
		return null;
	}
	
}
