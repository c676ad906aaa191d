/*
 * Puts a sprite back to idle through ResetIdle with the stored force flag and finishes at once.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;

public class RaResetIdle : IAction
{
	private ObscuredInt m_id;
	private ObscuredBool m_force;
	
	public RaResetIdle(int _id, bool _force)
	{
		m_id = _id;
		m_force = _force;
	}

	public override void DoLogic()
	{
		ClientSprite _s = m_client_engine.GetSprite(m_id);
		// There is no null check, so a sprite for m_id must exist.
		_s.ResetIdle(m_force);
		
		m_finish = true;
	}
}
