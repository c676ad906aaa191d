/*
 * A row pairing an award number with a list of ItemGroupInfo entries.
 */
using System.Collections.Generic;
//数据类型：成就
/* 成就表
 * */

public class JDArenaKing
{
    public int id;
    public string name;
    public int award;
    public List<ItemGroupInfo> awarditem;
}
