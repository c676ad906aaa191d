/*
 * Passes the stored res value to the client engine's UpdateBzdxRes and finishes in the same call.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RaUpdateBxdxRes : IAction
{
	private ObscuredInt m_res;

	public RaUpdateBxdxRes(int _res)
	{
		m_res = _res;
	}

	public override void DoLogic()
	{
		m_client_engine.UpdateBzdxRes(m_res);
		m_finish = true;
	}
}
