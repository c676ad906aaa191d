/*
 * A runeAttr row: its key and an AttrEffect list.
 */
using System.Collections.Generic;
//数据类型：runeAttr

public class JDruneAttr
{
    public List<AttrEffect> attr;
    public int id;
}
