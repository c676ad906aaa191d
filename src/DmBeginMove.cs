/*
 * A sync message that starts a sprite moving from a position in a direction. It is written as
 * "type|id|x,z|x,z" with one-decimal values, and the constructor pre-rounds them to match. DoLogic
 * records the current position before starting the move. Reback counts sync failures in the shared
 * FightState and only rolls back or reconnects once a limit is exceeded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmBeginMove : IDriveMsg
{

    public ObscuredInt m_id;
    public Vector3 m_pos;
    public Vector3 m_dir;

    public DmBeginMove(int _id, Vector3 _cpos, Vector3 _dir)
    {
        m_type = DriveMsgType.BEGIN_MOVE;
        m_id = _id;
        _cpos.x = float.Parse(_cpos.x.ToString("0.0"));
        _cpos.y = float.Parse(_cpos.y.ToString("0.0"));
        _cpos.z = float.Parse(_cpos.z.ToString("0.0"));
        _dir.x = float.Parse(_dir.x.ToString("0.0"));
        _dir.y = float.Parse(_dir.y.ToString("0.0"));
        _dir.z = float.Parse(_dir.z.ToString("0.0"));
        m_pos = _cpos;
        m_dir = _dir;
    }
    public DmBeginMove(string _msg)
    {
        m_type = DriveMsgType.BEGIN_MOVE;
        string[] _txt_list = _msg.Split('|');
        m_id = int.Parse(_txt_list[1]);
        m_pos = R3SkillUtiliy.GetVec3FromStr(_txt_list[2]);
        m_dir = R3SkillUtiliy.GetVec3FromStr(_txt_list[3]);
    }

    public override string GetMsg()
    {
        return ((int)m_type).ToString() + "|" + m_id.ToString() + "|" + R3SkillUtiliy.GetStrFromeVec3(m_pos) + "|" + R3SkillUtiliy.GetStrFromeVec3(m_dir);
    }

    private Vector3 m_pos_record;
    public override List<IAction> DoLogic()
    {
        CoreSprite _target = m_core_engine.GetSprite(m_id);
        if (_target == null)return null;
        if (m_core_engine.GetSprite(m_id).CanMove())
        {
            m_pos_record = m_core_engine.GetSprite(m_id).GetPos();
            m_core_engine.GetSprite(m_id).BeginMove(m_pos, m_dir);
            return IDriveMsg._MakeSingleAction(new RaBeginMove(m_id, m_dir));
        }
        return null;
    }

    public override List<IAction> Reback(float _time)
    {
        Debug.LogWarning("DmBeginMove Back!");
        CoreSprite _target = m_core_engine.GetSprite(m_id);
        if (_target == null)return null;
        // Both counters grow on every rollback request; below the limits nothing is undone and
        // null is returned.
        Single<FightState>.Instance.MoveSyncErrorNum++;
#region 累积同步失败，回退或重连
        Single<FightState>.Instance.NetSyncErrorNum ++;
        // The move is undone only when the count goes above the limit. If SyncMoveFailMaxNum were
        // 3, the fourth failure would trigger it, show the network warning and reset this counter.
        if (Single<FightState>.Instance.MoveSyncErrorNum > SyncDef.SyncMoveFailMaxNum)
        {
            WifiWaringer.GetSingle().SetInfo(true);
            Single<FightState>.Instance.MoveSyncErrorNum = 0;

            _target.RebackPos(m_pos_record);
            _target.StopMove();

            RaBeginMoveFail _br = new RaBeginMoveFail(m_id);
            // Returning here skips the reconnect check for this call, although NetSyncErrorNum was
            // already increased.
            return IDriveMsg._MakeSingleAction(_br);
        }
        if (Single<FightState>.Instance.NetSyncErrorNum > SyncDef.NetHuiTuiLimitNum)
        {
            Single<FightState>.Instance.NetSyncErrorNum = 0;
            SockertMgr.GetSingle().QuckReconnect();
        }
#endregion
        return null;
    }
}
