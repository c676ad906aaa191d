/*
 * A rewardFund row: its key and an ItemGroupInfo list.
 */
using System.Collections.Generic;
//数据类型：rewardFund

public class JDrewardFund
{
    public int id;
    public List<ItemGroupInfo> item;
}
