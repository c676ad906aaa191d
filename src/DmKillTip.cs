/*
 * Sends a sprite id and a count as a kill tip. DoLogic turns it into a single RaKillTip action
 * when the sprite exists. The text form is type, id and count.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmKillTip : IDriveMsg 
{
    private ObscuredInt m_id;
    private ObscuredInt m_num;

    public DmKillTip(string _msg)
    {
        m_type = DriveMsgType.KILL_TIP;
        string[] temp_str = _msg.Split('|');

        m_id = int.Parse(temp_str[1]);
        m_num = int.Parse(temp_str[2]);
    }

    public DmKillTip(int _id, int _num)
    {
        m_type = DriveMsgType.KILL_TIP;
        m_id = _id;
        m_num = _num;
    }

    public override string GetMsg()
    {
        return ((int)m_type).ToString() + "|" + m_id + "|" + m_num;
    }

    public override List<IAction> DoLogic() {
        CoreSprite sp = m_core_engine.GetSprite(m_id);
        // A missing sprite gives null rather than an empty list.
        if (sp == null)
            return null;
        List<IAction> ret = new List<IAction>();
        RaKillTip act = new RaKillTip(sp.GetID(), m_num);
        ret.Add(act);
        return ret;
    }
      
    /// <summary>
    /// Nothing is undone on reback.
    /// </summary>
    public override List<IAction> Reback(float _time){
        return null;
    }
}
