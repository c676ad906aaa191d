/*
 * Holds an arenaWAward row; item is its only list, of ItemGroupInfo entries.
 */
using System.Collections.Generic;
//数据类型：arenaWAward

public class JDarenaWAward
{
    public string des;
    public int id;
    public List<ItemGroupInfo> item;
    public int title;
}
