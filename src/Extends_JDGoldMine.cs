/*
 * A row linking an item id and a count to a group id, with a list wrapper.
 */
using System.Collections.Generic;
//数据类型：金矿组库-[种子1、种子2、种子3]
/* 金矿组库表
 * */

public class JDGoldMine
{
    public int id;
    public int item_id;
    public int num;
    public int group_id;
}
public class JDGoldMineWrap
{
    public List<JDGoldMine> data;
}
