/*
 * A request to reset the fight that carries only its type. On the master client, DoLogic builds a
 * DmResetFight from the engine and sends both its text and the object itself; other clients do
 * nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class DmCallReset : IDriveMsg
{
    public string m_info;
    public DmCallReset(string _msg)
    {
        m_type = DriveMsgType.CALL_RESET;
    }

    public DmCallReset()
    {
        m_type = DriveMsgType.CALL_RESET;
    }

    public override string GetMsg()
    {
        return ((int)m_type).ToString();
    }

    public override List<IAction> DoLogic()
    {
        if (Single<FightState>.Instance.isMaster)
        {
            DmResetFight _dmresetFight = new DmResetFight(m_core_engine);
            OnlineMgr.GetSingle().SendSyncInfo(_dmresetFight.GetMsg(), _dmresetFight);
        }
        return null;
    }
}
