using System.Collections.Generic;
//数据类型：itemGroup

public class JDitemGroup
{
    public List<ItemGroupInfo> Coll;
}
