/*
 * A petRank row: a list of AttrEffect entries, a list of ItemCount entries in cost, an integer
 * skill list, and the ints gbCost, lvlimit and model.
 */
using System.Collections.Generic;
//数据类型：petRank

public class JDpetRank
{
    public List<AttrEffect> attr;
    public List<ItemCount> cost;
    public int gbCost;
    public int id;
    public int lvlimit;
    public int model;
    public List<int> skill;
}
