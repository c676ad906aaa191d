using System.Collections.Generic;
//数据类型：itemMakeList

public class JDitemMakeList
{
    public List<ItemCount> cost;
}
