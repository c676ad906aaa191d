/*
 * Sets a sprite's hp to the stored value through the client engine's ResetHp and finishes in the
 * same call.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;

public class RaRebackPlayer : IAction
{
	private ObscuredInt m_id;
	private Vector3 m_pos;
	private ObscuredInt m_hp;
	
	/// <summary>
	/// Both arguments are stored as ObscuredInt fields through implicit conversion.
	/// </summary>
	public RaRebackPlayer(int _id, int _hp)
	{
		m_id = _id;
		m_hp = _hp;
	}

	public override void DoLogic()
	{
		ClientSprite _s = m_client_engine.GetSprite(m_id);
		m_client_engine.ResetHp(m_id, m_hp);
		
		m_finish = true;
	}
}
