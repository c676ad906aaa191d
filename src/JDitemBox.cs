/*
 * An itemBox row: an ItemGroupInfo list and an integer mode.
 */
using System.Collections.Generic;
//数据类型：itemBox

public class JDitemBox
{
    public int id;
    public List<ItemGroupInfo> item;
    public int mode;
}
