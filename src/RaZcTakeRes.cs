/*
 * Holds two ids and finishes as soon as it runs, with no other effect.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RaZcTakeRes : IAction
{
	private ObscuredInt m_pid;
	private ObscuredInt m_rid;

	public RaZcTakeRes(int _pid, int _resid)
	{
		m_pid = _pid;
		m_rid = _resid;
	}

	public override void DoLogic()
	{
		m_finish = true;
	}
}
