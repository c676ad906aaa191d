/*
 * Result record holding the left and right team results plus an untyped item list.
 */
using NetworkFrame;
using GameCore;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using ValneLix;

public class ZcResultInfo
{
    public ZcResultTeamInfo left_team;
    public ZcResultTeamInfo right_team;

    public List<object> item;
}
