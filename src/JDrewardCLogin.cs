/*
 * A rewardCLogin row: an integer gift and an ItemGroupInfo list.
 */
using System.Collections.Generic;
//数据类型：rewardCLogin

public class JDrewardCLogin
{
    public int gift;
    public int id;
    public List<ItemGroupInfo> item;
}
