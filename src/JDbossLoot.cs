using System.Collections.Generic;
//数据类型：bossLoot

public class JDbossLoot
{
    public List<ItemGroupInfo> item;
}
