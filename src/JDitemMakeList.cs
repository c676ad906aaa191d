/*
 * An itemMakeList row: its key and a list of ItemCount entries in cost.
 */
using System.Collections.Generic;
//数据类型：itemMakeList

public class JDitemMakeList
{
    public int id;
    public List<ItemCount> cost;
}
