/*
 * Drive message that starts a skill on a given caster with preset effect units and a UI sprite. It
 * first plays the skill through the engine's skill player, then applies it to the caster, and both
 * steps add to the same action list.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmEditUseSkill : IDriveMsg
{
	int									m_skill_id;
	JDNSkillSub							m_skill;
	int									m_slot;

	List<SkillEffectUnit>				m_ui_list;
	CoreSprite							m_go;
	CoreSprite							m_target;
	UISprite							m_back;


	public DmEditUseSkill(	int _skill_id, JDNSkillSub _skill, int _slot,
							List<SkillEffectUnit> _ui_list, CoreSprite _go, CoreSprite _target, UISprite _back)
	{
		m_type		=DriveMsgType.EDIT_USE_SKILL;

		m_skill_id	=_skill_id;
		m_skill		=_skill;
		m_slot		=_slot;
		
		m_ui_list	=_ui_list;
		m_go		=_go;
		m_target	=_target;
		m_back		=_back;
	}

	public override List<IAction> DoLogic()
	{
		List<IAction> ret_value=new List<IAction>();

		m_core_engine.GetSkillPlayer().Play(m_core_engine,m_skill_id,m_skill,m_slot,
											m_ui_list,m_go,m_target,ret_value,m_back);
		// Zeros go where DmUseSkill passes the skill's max cooldown and the mana change.
		m_go.UseSkill(m_skill_id,0,0,m_skill,ret_value);

		return ret_value;
	}
}
