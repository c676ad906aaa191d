/*
 * A JDattrGroup holds in Coll a list of JDattrGroupSub, each an attrId and rate.
 */
using System.Collections.Generic;
//数据类型：attrGroup

public class JDattrGroupSub
{
    public int attrId;
    public int rate;
}
public class JDattrGroup
{
    public int id;
    public List<JDattrGroupSub> Coll;
}
