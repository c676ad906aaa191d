/*
 * Turns a sprite's move animation lock on or off through SwitchMoveAniLock and finishes in the
 * same call.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RaSwitchRunAniLock : IAction
{
	private ObscuredInt m_id;
	private ObscuredBool m_switch;

	public RaSwitchRunAniLock(int _target, bool _switch)
	{
		// The target id is stored as m_id and used for the sprite lookup.
		m_id = _target;
		m_switch = _switch;
	}

	public override void DoLogic()
	{
		m_client_engine.GetSprite(m_id).SwitchMoveAniLock(m_switch);
		m_finish = true;
	}

	public override void Update(float _dtime)
	{
	}
}
