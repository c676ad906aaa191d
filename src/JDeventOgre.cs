/*
 * An eventOgre row: item is a list of ItemGroupInfo entries, star is a list of ints, and map, name
 * and scene are strings.
 */
using System.Collections.Generic;
//数据类型：eventOgre

public class JDeventOgre
{
    public int id;
    public List<ItemGroupInfo> item;
    public int level;
    public string map;
    public string name;
    public string scene;
    public List<int> star;
    public int type;
    public int ulv;
}
