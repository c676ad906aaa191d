/*
 * Defines a drive message that ends a sprite's move at a given position and, on rollback, counts
 * sync failures. DoLogic asks the sprite to finish at m_pos. If that fails, it emits a begin-move
 * action toward m_pos instead of a finish action. Reback raises move and network error counters on
 * FightState. Past their limits, it snaps the sprite back and stops it, or asks the socket manager
 * for a quick reconnect.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmFinishMove : IDriveMsg {

	public ObscuredInt m_id;
	public Vector3 m_pos;
	public Vector3 m_dir;
	
	private Vector3 m_pos_record;

	public DmFinishMove(string _msg)
	{
		m_type = DriveMsgType.FINISH_MOVE;
		string[] str = _msg.Split('|');
	
		m_id = int.Parse(str[1]);
		
		m_pos = R3SkillUtiliy.GetVec3FromStr(str[2]);
	}

	public DmFinishMove(int _id, Vector3 _cpos)
	{
		m_type = DriveMsgType.FINISH_MOVE;
		m_id = _id;

		// The position is rounded to one decimal before it is stored, so 3.14 becomes 3.1.
		_cpos.x = float.Parse(_cpos.x.ToString("0.0"));
		_cpos.y = float.Parse(_cpos.y.ToString("0.0"));
		_cpos.z = float.Parse(_cpos.z.ToString("0.0"));
		m_pos = _cpos;
	}

	public override string GetMsg()
	{
        return ((int)m_type).ToString() + "|" + m_id.ToString() + "|" + R3SkillUtiliy.GetStrFromeVec3(m_pos);
	}

	public override List<IAction> DoLogic()
	{
		CoreSprite csp = m_core_engine.GetSprite(m_id);
		
		if (csp == null)
		{
			return null;
		}
		
		if (csp.CanMove())
		{
			List<IAction> list = new List<IAction>();
			// The pre-move position is saved for two uses: the begin-move direction and Reback.
			// For example, going from (0,0,0) toward (3,0,4) gives the normalized direction
			// (0.6,0,0.8).
			m_pos_record = m_core_engine.GetSprite(m_id).GetPos();
			if (m_core_engine.GetSprite(m_id).FinishMove(m_pos))
			{
				return _MakeSingleAction(new RaFinishMove(m_id));
			}
			else
			{
				return _MakeSingleAction(new RaBeginMove(m_id, (m_pos - m_pos_record).normalized));
			}
		}
		return null;
	}

	public override List<IAction> Reback(float _time)
	{
		UnityEngine.Debug.Log("FinishMove Back!");
		CoreSprite csp = m_core_engine.GetSprite(m_id);
		if (csp != null)
		{
			Single<FightState>.Instance.MoveSyncErrorNum++;
			Single<FightState>.Instance.NetSyncErrorNum++;

			// The sprite is only snapped back once the counter exceeds SyncMoveFailMaxNum, and up
			// to that point failures just accumulate. The counter is then zeroed so the next run
			// of failures starts again from 0.
			if (Single<FightState>.Instance.MoveSyncErrorNum > SyncDef.SyncMoveFailMaxNum)
			{
				WifiWaringer.GetSingle().SetInfo(true);
				csp.RebackPos(m_pos_record);
                csp.StopMove();

				Single<FightState>.Instance.MoveSyncErrorNum = 0;
			}
		}

		// The network counter is checked even when the sprite no longer exists, and it is zeroed
		// before the reconnect is requested.
		if (Single<FightState>.Instance.NetSyncErrorNum > SyncDef.NetHuiTuiLimitNum)
		{
			Single<FightState>.Instance.NetSyncErrorNum = 0;
			SockertMgr.GetSingle().QuckReconnect();
		}
		return null;
	}

}
