/*
 * An enchantBase row holds a level and a list of EnchantCost entries, each an id with num and ret
 * counts.
 */
using System.Collections.Generic;
//数据类型：enchantBase

public class EnchantCost
{
    public int id;
    public int num;
    public int ret;
}
public class JDenchantBase
{
    public int id;
    public List<EnchantCost> cost;
    public int lv;
}
