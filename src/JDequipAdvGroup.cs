/*
 * An equipAdvGroup row keeps JDequipAdvGroupSub entries in Coll, each pairing an attrId with an
 * integer rate.
 */
using System.Collections.Generic;
//数据类型：equipAdvGroup

public class JDequipAdvGroupSub
{
    public int attrId;
    public int rate;
}
public class JDequipAdvGroup
{
    public int id;
    public List<JDequipAdvGroupSub> Coll;
}
