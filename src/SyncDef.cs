using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rules of a networked fight: ping limits, how many failed syncs are borne before the client
/// resets, cheat detection thresholds and what they lead to, and the snapping of a unit's position
/// to the one the fight server holds.
/// </summary>
public static class SyncDef
{
    public static float MaxFightRoomWaitTime = 30f;
    public static float MaxTargetLockDis = 12f;
    public static int MsgMasterMaxPing = 500;
    public static int MsgMaxPing = 1000;
    public static float SyncMasterBeatTime = 1f;
    public static float SyncMoveGuideTime = 0.2f;
    public static float RotateSpeed = 720f;
    public static int SyncMoveFailMaxNum = 5;
    public static int NetHuiTuiLimitNum = 5;
    public static int SyncFailResetTimeNum = 3;
    public static int ClientCheatDefPoint = 3;
    public static int ClientCheatDropPoint = 6;
    public static bool ClientSelfCheatCheck = true;
    public static bool ClientCheatNotify = true;
    public static bool ClientCheatOut = false;

    /// <summary>
    /// Takes the limits the static data's base table sets (same names), at the start of a fight.
    /// </summary>
    public static void Init()
    {
        MaxFightRoomWaitTime = Base("MaxFightRoomWaitTime", MaxFightRoomWaitTime);
        MaxTargetLockDis = Base("MaxTargetLockDis", MaxTargetLockDis);
        MsgMasterMaxPing = (int)Base("MsgMasterMaxPing", MsgMasterMaxPing);
        MsgMaxPing = (int)Base("MsgMaxPing", MsgMaxPing);
        SyncMoveFailMaxNum = (int)Base("SyncMoveFailMaxNum", SyncMoveFailMaxNum);
        NetHuiTuiLimitNum = (int)Base("NetHuiTuiLimitNum", NetHuiTuiLimitNum);
        SyncFailResetTimeNum = (int)Base("SyncFailResetTimeNum", SyncFailResetTimeNum);
        ClientCheatDefPoint = (int)Base("ClientCheatDefPoint", ClientCheatDefPoint);
        ClientCheatDropPoint = (int)Base("ClientCheatDropPoint", ClientCheatDropPoint);
        ClientCheatNotify = Base("ClientCheatNotify", ClientCheatNotify ? 1 : 0) > 0;
        ClientCheatOut = Base("ClientCheatOut", ClientCheatOut ? 1 : 0) > 0;
    }

    static float Base(string key, float value)
    {
        float result;
        return StaticDatar.IsLoaded && StaticDatar.G.m_base_dic.ContainsKey(key)
            && float.TryParse(StaticDatar.G.m_base_dic[key].val, out result) ? result : value;
    }

    /// <summary>
    /// Puts a unit where the fight server says it is when the two have drifted apart, and adds
    /// the action that moves its model there.
    /// </summary>
    public static void SyncPos(CoreSprite sprite, Vector3 serverPos, bool force, List<IAction> actions)
    {
        if (force || Vector3.Distance(sprite.GetPos(), serverPos) > 0.5f)
        {
            sprite.SetPos(serverPos);
            actions.Add(new RaResetPos(sprite.GetID(), serverPos));
        }
    }
}
