/*
 * Removes an effect group by id: ReleaseFx when forced, otherwise RemoveFx with true.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RaRemoveFx : IAction
{
	private ObscuredInt m_gid;
	private ObscuredBool m_force;

	/// <summary>
	/// force defaults to false, so callers that omit it take the RemoveFx path.
	/// </summary>
	public RaRemoveFx(int _gid, bool _force = false)
	{
		m_gid = _gid;
		m_force = _force;
	}

	public override void DoLogic()
	{
		if (m_force)
		{
			FxMgr.GetSingle().ReleaseFx(m_gid);
		}
		else
		{
			FxMgr.GetSingle().RemoveFx(m_gid, true);
		}
	}
}
