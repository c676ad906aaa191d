/*
 * A runeSell row: its key and a list of ItemCount entries in item.
 */
using System.Collections.Generic;
//数据类型：runeSell

public class JDruneSell
{
    public int id;
    public List<ItemCount> item;
}
