/*
 * A soulAttrEffect row: an AttrEffect list with the ints lv and num.
 */
using System.Collections.Generic;
//数据类型：soulAttrEffect

public class JDsoulAttrEffect
{
    public List<AttrEffect> attr;
    public int id;
    public int lv;
    public int num;
}
