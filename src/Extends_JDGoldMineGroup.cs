/*
 * A row with ratio, group id, item id and a min and max pair, plus a list wrapper.
 */
using System.Collections.Generic;
//数据类型：金矿组比例-group_ID
/* 金矿组比例表
 * */

public class JDGoldMineGroup
{
    public int id;
    public int ratio;
    public int group_id;
    public int item_id;
    public int min;
    public int max;
}
public class JDGoldMineGroupWrap
{
    public List<JDGoldMineGroup> data;
}
