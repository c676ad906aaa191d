using System.Collections.Generic;
//数据类型：attrGroup

public class JDattrGroupSub
{
    public int attrId;
    public int rate;
}
public class JDattrGroup
{
    public List<JDattrGroupSub> Coll;
}
