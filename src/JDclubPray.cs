/*
 * cost is a nested CostResource object; item is an ItemGroupInfo list.
 */
using System.Collections.Generic;
//数据类型：clubPray

public class JDclubPray
{
    public int id;
    public CostResource cost;
    public List<ItemGroupInfo> item;
    public int point;
    public string PrayName;
}
