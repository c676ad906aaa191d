/*
 * Data holder pairing a drive message with a gid and two flags.
 */
using UnityEngine;
using NetworkFrame;
using ValneLix;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;


public class FightSyncInfo
{
    public bool IsKey;
    public bool IsFinal;
    public int gid;
    public IDriveMsg drive_msg;
}
