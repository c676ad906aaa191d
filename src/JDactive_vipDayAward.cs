/*
 * Pairs an id with its list of ItemGroupInfo entries, null until assigned.
 */
using System.Collections.Generic;
//数据类型：active_vipDayAward

public class JDactive_vipDayAward
{
    public int id;
    public List<ItemGroupInfo> item;
}
