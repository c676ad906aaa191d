/*
 * Passes the left and right values with m_tower_status, m_go_status and m_pross to UpdateScore in
 * a single call, then finishes at once.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RaScoreUpdate : IAction
{
	private ObscuredInt m_left;
	private ObscuredInt m_right;
    private ObscuredInt m_tower_status;
    private ObscuredInt m_go_status;
    private ObscuredInt m_pross;

	public RaScoreUpdate(int _left, int _right, int _tower_status, int _go_status, int _pross)
	{
		m_left = _left;
		m_right = _right;
	    m_tower_status = _tower_status;
	    m_go_status = _go_status;
	    m_pross = _pross;
	}

	public override void DoLogic()
	{
	    // The arguments keep the same order the constructor received them in.
	    m_client_engine.UpdateScore(m_left, m_right, m_tower_status, m_go_status, m_pross);

		m_finish = true;
	}
}
