/*
 * Lets player pid take the resource prop rid. The message round-trips as type, pid and rid.
 * DoLogic lets the player take the resource only while the prop is in the NORMAL state. Reback
 * calls TakeRes with a null taker and returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmTakeRes : IDriveMsg 
{
    private ObscuredInt m_pid;
    private ObscuredInt m_rid;
    public DmTakeRes(string _msg) {
        m_type = DriveMsgType.TAKE_RES;
        string[] temp_str = _msg.Split('|');
        m_pid = int.Parse(temp_str[1]);
        m_rid = int.Parse(temp_str[2]);
    }

    public DmTakeRes(int _pid, int _rid) {
        m_type = DriveMsgType.TAKE_RES;
        m_pid = _pid;
        m_rid = _rid;
    }

    public override string GetMsg() {
        return ((int)m_type).ToString() + "|" + m_pid.ToString() + "|" + m_rid.ToString();
    }

    public override List<IAction> DoLogic() {
        List<IAction> ret = new List<IAction>();
        
        CpZcres res = m_core_engine.GetProp(m_rid) as CpZcres;
        // A resource that is not in the NORMAL state is left alone, and no actions are returned
        // either way.
        if (res.GetState() == CpZcres.State.NORMAL)
            res.TakeRes(m_core_engine.GetSprite(m_pid));
        
        return ret;
    }

    public override List<IAction> Reback(float _time){
        Debug.LogWarning("TakeRes ReBack!");
        List<IAction> ret = new List<IAction>();
        CpZcres res = m_core_engine.GetProp(m_rid) as CpZcres;
        // A null taker is passed here, and the list built above is not returned.
        res.TakeRes(null);
        return null;
    }
}
