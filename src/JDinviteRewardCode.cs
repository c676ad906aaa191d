/*
 * An inviteRewardCode row: the ints fnum and level and a list of ItemGroupInfo entries.
 */
using System.Collections.Generic;
//数据类型：inviteRewardCode

public class JDinviteRewardCode
{
    public int fnum;
    public int id;
    public List<ItemGroupInfo> item;
    public int level;
}
