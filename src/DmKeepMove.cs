/*
 * Tells a sprite to keep moving from a given position in a given direction. The local constructor
 * flattens and rounds both vectors before they are sent, and the parsing constructor reads them
 * back in the same order. DoLogic starts the move only when the sprite can move, and it saves the
 * pre-move position. Reback counts sync errors, restores that saved position once move errors pass
 * a limit, and asks the socket manager to reconnect once net errors pass another limit.
 */
using UnityEngine;
using System.Collections.Generic;

public class DmKeepMove : IDriveMsg  
{
    public int m_id;
    public Vector3 m_dir;
    private Vector3 m_pos;

    //This record pos is not the takeup pos for sync keepmove node.
    //It's for the mismatch error when keeping move
    private Vector3 m_pos_record; 

    public DmKeepMove(string _msg) 
    {
        m_type = DriveMsgType.KEEP_MOVE;
        string[] temp_str = _msg.Split('|');
        m_id = int.Parse(temp_str[1]);
        m_pos = R3SkillUtiliy.GetVec3FromStr(temp_str[2]);
        m_dir = R3SkillUtiliy.GetVec3FromStr(temp_str[3]);
    }

    public DmKeepMove(int _id, Vector3 _pos, Vector3 _dir) 
    {
        m_type = DriveMsgType.KEEP_MOVE;
        m_id = _id;
        // y is forced to 0, and x and z are rounded to one decimal, so the local copy matches what
        // the peer parses; for example (1.26, 3, -0.44) becomes (1.3, 0, -0.4).
        _dir.x = float.Parse(_dir.x.ToString("0.0"));
        _dir.y = 0f;
        _dir.z = float.Parse(_dir.z.ToString("0.0"));
        m_dir = _dir;

        _pos.x = float.Parse(_pos.x.ToString("0.0"));
        _pos.y = 0f;
        _pos.z = float.Parse(_pos.z.ToString("0.0"));
        m_pos = _pos;
    }

    public override string GetMsg() 
    {
        return ((int)m_type).ToString() + "|" + m_id.ToString() + "|" + R3SkillUtiliy.GetStrFromeVec3(m_pos) + "|" + R3SkillUtiliy.GetStrFromeVec3(m_dir);
    }

    public override List<IAction> DoLogic() 
    {
        CoreSprite core_sprite = m_core_engine.GetSprite(m_id);
		// A missing sprite, or one that cannot move, gives null here rather than an empty list.
		if (core_sprite == null) return null;
        if (core_sprite.CanMove())
        {
            // The position saved here is the one Reback restores if move errors pile up.
            m_pos_record = m_core_engine.GetSprite(m_id).GetPos();
            m_core_engine.GetSprite(m_id).KeepMove(m_pos, m_dir);
            return _MakeSingleAction(new RaBeginMove(m_id, m_dir));
        }
        return null;
    }

    public override List<IAction> Reback(float _time)
    {
		Debug.LogWarning("DmKeepMove Reback!");
        CoreSprite core_sprite = m_core_engine.GetSprite(m_id);
        if (core_sprite == null) return null;
		
		// Both counters go up on every reback. The move counter is reset only after the position
		// is restored, and the net counter only when it triggers a reconnect. The checks use ">",
		// so with a limit of 3 the fourth error since the last reset triggers.
		Single<FightState>.Instance.MoveSyncErrorNum++;
		Single<FightState>.Instance.NetSyncErrorNum++;
		if(Single<FightState>.Instance.MoveSyncErrorNum>SyncDef.SyncMoveFailMaxNum)
		{
			WifiWaringer.GetSingle().SetInfo(true);
            core_sprite.RebackPos(m_pos_record);
			core_sprite.StopMove();
            Single<FightState>.Instance.MoveSyncErrorNum = 0;
		}
		if(Single<FightState>.Instance.NetSyncErrorNum>SyncDef.NetHuiTuiLimitNum)
		{
			Single<FightState>.Instance.NetSyncErrorNum = 0;
            SockertMgr.GetSingle().QuckReconnect();
		}
        return null;
    }

}
