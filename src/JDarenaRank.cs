/*
 * Holds one arenaRank row with three ItemGroupInfo lists, dayReward, weekReward and seasonReward,
 * each null until assigned.
 */
using System.Collections.Generic;
//数据类型：arenaRank

public class JDarenaRank
{
    public List<ItemGroupInfo> dayReward;
    public int duanwei;
    public int id;
    public string name;
    public List<ItemGroupInfo> seasonReward;
    public int socre;
    public int star;
    public List<ItemGroupInfo> weekReward;
}
