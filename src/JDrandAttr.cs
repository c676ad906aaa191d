using System.Collections.Generic;
//数据类型：randAttr

public class JDrandAttr
{
    public int id;
    public List<int> cost;
    public int gbCost;
}
