/*
 * A wtree row: an ItemGroupInfo list, the strings camera_fx, desc, map and scene, and the ints AP,
 * boss_id1, lv_limit and time.
 */
using System.Collections.Generic;
//数据类型：wtree

public class JDwtree
{
    public int AP;
    public int boss_id1;
    public string camera_fx;
    public string desc;
    public int id;
    public List<ItemGroupInfo> item;
    public int lv_limit;
    public string map;
    public string scene;
    public int time;
}
