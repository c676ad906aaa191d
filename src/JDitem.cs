/*
 * An item row: name, icon, des, usage, extra and useSubItem are strings, sources is a list of
 * FunctionEntrance entries, and sell is one ItemCount; the remaining columns, useMinLv and
 * useMaxLv among them, are ints.
 */
using System.Collections.Generic;
//数据类型：item

public class JDitem
{
    public int id;
    public string icon;
    public string name;
    public List<FunctionEntrance> sources;
    public int type;
    public int useMaxLv;
    public int useMinLv;
    /// <summary>
    /// useSubItem is a string, while its paired useSubNum is an int.
    /// </summary>
    public string useSubItem;
    public int useSubNum;
    public int quality;
    public string des;
    public string usage;
    public string extra;
    public int use;
    public ItemCount sell;
}
