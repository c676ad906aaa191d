/*
 * Holds one clubRaidStage row; boss_list and limit are int lists and item an ItemGroupInfo list,
 * while limit_time is its only float.
 */
using System.Collections.Generic;
//数据类型：clubRaidStage

public class JDclubRaidStage
{
    public List<int> boss_list;
    public int id;
    public List<ItemGroupInfo> item;
    public List<int> limit;
    public float limit_time;
    public string map;
    public string name;
    public string scene;
    public int story;
    public int ui_x;
    public int ui_y;
}
