/*
 * Drive message for a talent skill. It carries only a random index, caster id, skill id and target
 * id, with no position or facing. DoLogic restores the random index and passes the engine and the
 * target to the skill's talent routine.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmUseTalentSkill : IDriveMsg
{
	ObscuredInt		m_rindex;
	ObscuredInt		m_id;
	ObscuredInt		m_skill_id;
	ObscuredInt		m_target_id;

	public DmUseTalentSkill( string _msg )
	{
		m_type		=DriveMsgType.USE_TALENT_SKILL;

		string[] des=_msg.Split('|');
		m_rindex	=int.Parse(des[1]);
		m_id		=int.Parse(des[2]);
		m_skill_id	=int.Parse(des[3]);
		m_target_id	=int.Parse(des[4]);
	}

	public DmUseTalentSkill( int _id, int _skill_id,int _target_id )
	{
		m_type		=DriveMsgType.USE_TALENT_SKILL;
		m_rindex	=DRandomer.Single().GetIndex();

		m_id		=_id;
		m_skill_id	=_skill_id;
		m_target_id	=_target_id;
	}
		

	public override string GetMsg()
	{
		return 	((int)m_type).ToString()
				+"|"+m_rindex.ToString()
				+"|"+m_id.ToString()
				+"|"+m_skill_id.ToString()
				+"|"+m_target_id.ToString();
	}

	public override List<IAction> DoLogic()
	{
		DRandomer.Single().SetIndex((int)m_rindex);

		List<IAction> ret_value=new List<IAction>();

		//通过nid查找到精灵
		CoreSprite go=m_core_engine.GetSprite((int)m_id);
		if(go==null){
			return ret_value;
		}

		CoreSkill skill			= go.GetSkill((int)m_skill_id);
		CoreSprite target=null;
		// Both -1 and an unknown id leave target null, and the talent skill still runs.
		if(m_target_id!=-1){
			target=m_core_engine.GetSprite((int)m_target_id);
		}
		skill.TakeTalentSkill(m_core_engine,target,ret_value);

		return ret_value;
	}

	public override List<IAction> Reback( float _time )
	{
		Debug.LogWarning("Use Talent Skill Back!");
		// Returns null rather than a list, so callers must accept null here.
		return null;
	}
}
