/*
 * Shaped like inviteRewardCode but without level: fnum plus an ItemGroupInfo list.
 */
using System.Collections.Generic;
//数据类型：inviteRewardFb

public class JDinviteRewardFb
{
    public int fnum;
    public int id;
    public List<ItemGroupInfo> item;
}
