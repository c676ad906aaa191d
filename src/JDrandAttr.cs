/*
 * A randAttr row: a list of RandAttrCostInfo entries in cost, plus one more RandAttrCostInfo in
 * gbCost; each entry holds the ints item, init, inc and max.
 */
using System.Collections.Generic;
//数据类型：randAttr

//洗练消耗：init + inc * 已洗练次数，不超过 max
public class RandAttrCostInfo
{
    public int item;
    public int init;
    public int inc;
    public int max;
}
public class JDrandAttr
{
    public int id;
    public List<RandAttrCostInfo> cost;
    public RandAttrCostInfo gbCost;
}
