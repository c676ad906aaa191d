/*
 * A ladderAward row: its key and a list of ItemGroupInfo entries.
 */
using System.Collections.Generic;
//数据类型：ladderAward

public class JDladderAward
{
    public int id;
    public List<ItemGroupInfo> item;
}
