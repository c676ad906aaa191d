/*
 * Plain data holder for one offline PvP log entry. FromTo starts as an empty list.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class OfflinePvpLogNodeModel
{
    public string UID;
    public string ID;
    public string Name;
    public int Level;
    public int Occupation;
    public string Time;
    public bool IsWin;
    public List<int> FromTo = new List<int>();
}
