using System.Collections.Generic;
//数据类型：runeSell

public class JDruneSell
{
    public List<ItemCount> item;
}
