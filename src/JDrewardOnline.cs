/*
 * A rewardOnline row: an ItemGroupInfo list beside an integer time list.
 */
using System.Collections.Generic;
//数据类型：rewardOnline

public class JDrewardOnline
{
    public int id;
    public List<ItemGroupInfo> item;
    public List<int> time;
}
