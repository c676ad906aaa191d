/*
 * A gem row: a list of AttrEffect entries plus the integers id, lv, sub and type.
 */
using System.Collections.Generic;
//数据类型：gem

public class JDgem
{
    public List<AttrEffect> attr;
    public int id;
    public int lv;
    public int sub;
    public int type;
}
