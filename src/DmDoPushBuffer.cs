/*
 * Defines a drive message that applies a buffer push between two sprites, given as a source id, a
 * target id, a spe id and a skill id. All four default to -1 and travel as
 * "type|self|target|spe|skill".
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmDoPushBuffer : IDriveMsg {

	private ObscuredInt m_self = -1;
	private ObscuredInt m_target = -1;
	private ObscuredInt m_spe = -1;
	private ObscuredInt m_skill_id = -1; //技能id
	
	public DmDoPushBuffer(string _msg)
	{
		m_type = DriveMsgType.DO_PUSH_BUFFER;
		string[] str = _msg.Split('|');
		
		m_self = int.Parse(str[1]);
		m_target = int.Parse(str[2]);
		m_spe = int.Parse(str[3]);
		m_skill_id = int.Parse(str[4]);
	}

	public DmDoPushBuffer(int _self_id, int _target_id, int _spe_id,int _skill_id)
	{
		m_type = DriveMsgType.DO_PUSH_BUFFER;
		m_self = _self_id;
		m_target = _target_id;
		m_spe = _spe_id;
		m_skill_id = _skill_id;
	}

	public override string GetMsg()
	{
		return ((int)m_type).ToString() + "|" 
			+ m_self.ToString() + "|" 
			+ m_target.ToString() + "|" 
			+ m_spe.ToString() + "|"
			+ m_skill_id.ToString();

	}

	public override List<IAction> DoLogic()
	{
		List<IAction> list = new List<IAction>();

		// Only a non-master peer runs the push here. On the master, DoLogic returns an empty list
		// and changes nothing. The call passes the target id first and the source id second.
		if (!Single<FightState>.Instance.isMaster)
		{
			R3SkillDef.RealDoPushBuffer(m_target, m_self, m_spe, m_skill_id,m_core_engine, list);
		}
		
		return list;
	}

	public override List<IAction> Reback(float _time)
	{
		UnityEngine.Debug.LogWarning("DmDoPushBuffer Reback!");
		
		// Logs a warning and then hands back whatever the base Reback returns.
		return base.Reback (_time);
	}
}
