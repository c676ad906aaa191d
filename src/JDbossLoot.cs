/*
 * Pairs an id with one list of ItemGroupInfo entries in item.
 */
using System.Collections.Generic;
//数据类型：bossLoot

public class JDbossLoot
{
    public int id;
    public List<ItemGroupInfo> item;
}
