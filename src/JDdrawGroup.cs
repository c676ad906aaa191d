/*
 * One drawGroup row: sureItem loads as a list of ItemGroupInfo entries, and the other columns are
 * ints and strings.
 */
using System.Collections.Generic;
//数据类型：drawGroup

public class JDdrawGroup
{
    /// <summary>
    /// equip is a single string, not a list of numbers.
    /// </summary>
    public string equip;
    public int gbCost;
    public string hint;
    public int id;
    public int lv;
    public List<ItemGroupInfo> sureItem;
    public int type;
    public int zbCost;
}
