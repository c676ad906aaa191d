/*
 * Two result records that hold left and right line lists, a score and its change. The club variant
 * also carries an untyped item list and a box flag. Both flags default to true until a caller sets
 * them.
 */
using NetworkFrame;
using GameCore;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using ValneLix;

/// <summary>
/// 當次比賽分數信息
/// </summary>
public class JjcResultInfo
{
    public List<ArenaOverLineInfo> left_hero_list;
    public List<ArenaOverLineInfo> right_hero_list;
    public int score;
    public int change;
    public bool self_team = true;
}

public class ClubPointResultInfo
{
    public List<ArenaOverLineInfo> left_hero_list;
    public List<ArenaOverLineInfo> right_hero_list;
    public int score;
    public int change;
    public List<object> item_list;
    public bool self_team = true;
    public bool has_box = true;
}
