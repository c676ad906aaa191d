/*
 * Drive message that asks the core engine to create a sprite from the stored hero info, returning
 * whatever actions that call adds to its list.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmEditBornSprite : IDriveMsg
{
	R3HeroInfo m_hero_info;

	public DmEditBornSprite( R3HeroInfo _info )
	{
		m_type			=DriveMsgType.EDIT_BORN_SPRITE;
		m_hero_info		=_info;
	}

	public override List<IAction> DoLogic()
	{
		List<IAction> ret_value=new List<IAction>();
		m_core_engine.BornSprite(m_hero_info,ret_value,1f);
		return ret_value;
	}
}
