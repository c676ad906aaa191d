/*
 * A wtreeDayBox row: its key and an ItemGroupInfo list.
 */
using System.Collections.Generic;
//数据类型：wtreeDayBox

public class JDwtreeDayBox
{
    public int id;
    public List<ItemGroupInfo> item;
}
