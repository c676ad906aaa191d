/*
 * Moves a sprite's GameObject to the stored position. A missing sprite is skipped, and the action
 * still finishes.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;

public class RaResetPos : IAction
{
	private ObscuredInt m_id;
	private Vector3 m_pos;

	public RaResetPos(int _id, Vector3 _pos)
	{
		m_id = _id;
		m_pos = _pos;
	}

	public override void DoLogic()
	{
		ClientSprite _s = m_client_engine.GetSprite(m_id);

		if (_s != null)
		{
			_s.GetGo().transform.position = m_pos;
		}
		
		m_finish = true;
	}
}
