/*
 * Each entry pairs an int sort with an ItemGroupInfo list in item.
 */
using System.Collections.Generic;
//数据类型：bossRankAwardSub

public class JDbossRankAwardSub
{
    public List<ItemGroupInfo> item;
    public int sort;
}
