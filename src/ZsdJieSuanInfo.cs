/*
 * Plain data holders for a settlement result: the player's record and rank, the two sides'
 * players, and lists of reward and ranking entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZsdJieSuanPlayer
{
    public string name;
    public int lv;
    public int paiming;
    public int change;
    public int zhiye;
    public int head_frame;
    public bool win;
}
public class ZsdJieSuanInfo {
    public bool win;
    public int lv_record;
    public float exp_pros_record;
    public int paiming;
    public int zhiye;

    public ZsdJieSuanPlayer left;
    public ZsdJieSuanPlayer right;

    /// <summary>
    /// Both lists are typed as object, so callers must cast each entry to its real type.
    /// </summary>
    public List<object> item_list = new List<object>();
    public List<object> paiming_list = new List<object>();
}
