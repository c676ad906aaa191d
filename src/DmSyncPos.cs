/*
 * Asks for a sprite to be moved to a given position. The message round-trips as type, id and
 * position. DoLogic does not move the sprite itself; it queues a SyncPosInfo on the core engine.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmSyncPos : IDriveMsg 
{
    private ObscuredInt m_id;
    private Vector3 m_pos;

    public DmSyncPos(string _msg) 
    {
        m_type = DriveMsgType.SYNC_POS;
        string[] temp_str = _msg.Split('|');
        m_id = int.Parse(temp_str[1]);
        m_pos = R3SkillUtiliy.GetVec3FromStr(temp_str[2]);
    }

    public DmSyncPos(int _id, Vector3 _pos)
    {
        m_type = DriveMsgType.SYNC_POS;
        m_id = _id;
        // The local constructor stores the position as given, without the rounding DmKeepMove
        // applies.
        m_pos = _pos;
    }

    public override string GetMsg() {
        return ((int)m_type).ToString() + "|" + m_id.ToString() + "|" + R3SkillUtiliy.GetStrFromeVec3(m_pos);
    }

    public override List<IAction> DoLogic()
    {
        CoreSprite temp_core = m_core_engine.GetSprite(m_id);
        // A missing sprite gives null, and a found one gives an empty list after the sync is
        // queued.
        if (temp_core == null)
            return null;
        List<IAction> ret = new List<IAction>();
        
        m_core_engine.PushPosSync(new SyncPosInfo(temp_core, m_pos, true));
        return ret;
    }

    public override List<IAction> Reback(float _time)
    {
        Debug.LogWarning("DmSyncPos Reback!");
        return base.Reback(_time);
    }
}
