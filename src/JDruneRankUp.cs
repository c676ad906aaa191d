/*
 * A runeRankUp row: a list of RuneRankUpInfo entries in cost and an integer gbCost.
 */
using System.Collections.Generic;
//数据类型：runeRankUp

public class JDruneRankUp
{
    public List<RuneRankUpInfo> cost;
    public int gbCost;
    public int id;
}
