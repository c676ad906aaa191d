/*
 * Plays a hurt reaction on a client prop. If the prop's core hp is then zero or less, it kills the
 * prop, removes it from the client engine and sends a PropRemoved event.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;
using System;

public class RaPropHpChange : IAction
{
	private ObscuredInt m_id;
	private ObscuredInt m_change;
	private AttackState m_attack_state;
	private ObscuredInt m_attacker;

	public RaPropHpChange(int _id, int _change, int _attacker)
	{
		m_id = _id;
		m_change = _change;
		m_attacker = _attacker;
	}

	public override void DoLogic()
	{
		ClientProp _p = m_client_engine.GetProp(m_id);
		_p.Hurt();

		if (_p.GetCore().GetHp() <= 0)
		{
			_p.Dead();
			m_client_engine.RemoveProp(_p);
			// The cast unwraps the ObscuredInt, so the event carries the prop id as a plain int.
			Single<EventManager>.Instance.SendEvent("PropRemoved", (int)m_id);
		}

		m_finish = true;
	}
}
