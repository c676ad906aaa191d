/*
 * A medalAttr row keeps JDmedalAttrSub entries in Coll, each an AttrEffect list tied to an integer
 * medal.
 */
using System.Collections.Generic;
//数据类型：medalAttr

public class JDmedalAttrSub
{
    public List<AttrEffect> attr;
    public int medal;
}
public class JDmedalAttr
{
    public int id;
    public List<JDmedalAttrSub> Coll;
}
