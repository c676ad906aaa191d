/*
 * An equipAch row: its key and a list of ItemCount attribute entries.
 */
using System.Collections.Generic;
//数据类型：equipAch

public class JDequipAch
{
    public List<ItemCount> attr;
    public int id;
}
