/*
 * A honor row: a list of AttrEffect entries, the integers exp, lv, point, rank and title, and
 * rankName as text.
 */
using System.Collections.Generic;
//数据类型：honor

public class JDhonor
{
    public List<AttrEffect> attr;
    public int exp;
    public int id;
    public int lv;
    public int point;
    public int rank;
    public string rankName;
    public int title;
}
