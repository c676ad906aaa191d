/*
 * Simpler skill-cast drive message that uses DmUseSkill's string layout without the slot and mana
 * fields. DoLogic restores the random index and corrects position only on large drift. It then
 * takes the skill with slot 0, stops movement, and applies cooldown with no mana change; it has no
 * cooldown check. Reback cancels playback and restores the position DoLogic recorded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmUseSkillSim : IDriveMsg
{
	ObscuredInt		m_rindex;
	ObscuredInt		m_id;
	ObscuredInt		m_skill_id;
	ObscuredInt		m_target_id;
	Vector3			m_pos;
	Vector3			m_forward;

	Vector3			m_pos_record;

	public DmUseSkillSim( string _msg )
	{
		m_type		=DriveMsgType.USE_SKILL_SIM;

		string[] des=_msg.Split('|');
		m_rindex	=int.Parse(des[1]);
		m_id		=int.Parse(des[2]);
		m_skill_id	=int.Parse(des[3]);
		m_target_id	=int.Parse(des[4]);
		m_pos		=R3SkillUtiliy.GetVec3FromStr(des[5]);
		m_forward	=R3SkillUtiliy.GetVec3FromStr(des[6]);
	}

	public DmUseSkillSim( int _id, int _skill_id, int _target_id, Vector3 _pos, Vector3 _for )
	{
		m_type		=DriveMsgType.USE_SKILL_SIM;
		m_rindex	=DRandomer.Single().GetIndex();

		m_id		=_id;
		m_skill_id	=_skill_id;
		m_target_id	=_target_id;

		// Each component is rounded to one decimal, e.g. 2.94 becomes 2.9, before it is stored and
		// sent.
		_pos.x=float.Parse(_pos.x.ToString("0.0"));
		_pos.y=float.Parse(_pos.y.ToString("0.0"));
		_pos.z=float.Parse(_pos.z.ToString("0.0"));

		_for.x=float.Parse(_for.x.ToString("0.0"));
		_for.y=float.Parse(_for.y.ToString("0.0"));
		_for.z=float.Parse(_for.z.ToString("0.0"));

		m_pos		=_pos;
		m_forward	=_for;
	}


	public override string GetMsg()
	{
		return 	((int)m_type).ToString()
				+"|"+m_rindex.ToString()
				+"|"+m_id.ToString()
				+"|"+m_skill_id.ToString()
				+"|"+m_target_id.ToString()	
				+"|"+R3SkillUtiliy.GetStrFromeVec3(m_pos)
				+"|"+R3SkillUtiliy.GetStrFromeVec3(m_forward);
	}

	public override List<IAction> DoLogic()
	{
		DRandomer.Single().SetIndex((int)m_rindex);

		List<IAction> ret_value=new List<IAction>();

		//通过nid查找到精灵
		CoreSprite go=m_core_engine.GetSprite((int)m_id);
		if(go==null) return ret_value;

		m_pos_record=go.GetPos();

		// Snaps only when the sent position is more than 2 units from the current one, e.g. 1.5
		// units of drift is left alone; the recorded position above is what Reback restores.
		if(Vector3.Distance(m_pos,m_pos_record)>2f) go.SetPos(m_pos);
		go.SetFoward(m_forward);


		CoreSkill skill	=go.GetSkill((int)m_skill_id);
		JDNSkillSub skill_raw = skill.GetRawdata();

		if(m_target_id!=-1)
		{
			CoreSprite target=m_core_engine.GetSprite((int)m_target_id);
			// A missing or dead target ends the cast before StopMove and UseSkill, leaving only
			// the position and facing changes.
			if(target!=null && target.GetHp()>0){
				go.SetTarget(target);
				m_core_engine.TakeSkill(go,target,go.GetSkill((int)m_skill_id),0,ret_value,true);
				ret_value.Add(new RaUseSkill((int)m_id,(int)m_skill_id,(int)m_target_id,m_pos,m_forward));
			}else
				return ret_value;
		}
		else
		{
			go.SetTarget(null);
			m_core_engine.TakeSkill(go,null,go.GetSkill((int)m_skill_id),0,ret_value,true);
			ret_value.Add(new RaUseSkill((int)m_id,(int)m_skill_id,(int)m_target_id,m_pos,m_forward));
		}

		// Movement stops only for casts that reached the skill.
		go.StopMove();
		go.UseSkill((int)m_skill_id,skill.GetMaxCD(),0,skill_raw,ret_value);

		return ret_value;
	}

	public override List<IAction> Reback( float _time )
	{
		Debug.LogWarning("UseSkillSim Back!");

		List<IAction> ret_value=new List<IAction>();
		CoreSprite go	=m_core_engine.GetSprite((int)m_id);
		if(go==null) return ret_value;
		m_core_engine.GetSkillPlayer().Cancel(go,ret_value,true);
		go.RebackPos( m_pos_record );

		return ret_value;
	}
}
