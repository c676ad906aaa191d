/*
 * A wingLv row: an AttrEffect list, a CostResource list, and the ints exp, inc, lv and rank.
 */
using System.Collections.Generic;
//数据类型：wingLv

public class JDwingLv
{
    public int id;
    public List<AttrEffect> attr;
    public List<CostResource> cost;
    public int exp;
    public int inc;
    public int lv;
    public int rank;
}
