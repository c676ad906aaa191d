/*
 * Sets a sprite's max hp and current hp to the same stored value, max first, then finishes.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;

public class RaResetHp : IAction
{
	private ObscuredInt m_id;
	private ObscuredInt m_hp;
	
	public RaResetHp(int _id, int _hp)
	{
		m_id = _id;
		m_hp = _hp;
	}

	public override void DoLogic()
	{
		ClientSprite _s = m_client_engine.GetSprite(m_id);
		// The maximum is updated before ResetHp applies the same value as current hp.
		m_client_engine.UpdateMaxHp(m_id, m_hp);
		m_client_engine.ResetHp(m_id, m_hp);
		
		m_finish = true;
	}
}
