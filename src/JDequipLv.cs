/*
 * An equipLv row: a list of EquipLvCostInfo costs, the ints failLv, gbCost and rate, and an
 * EquipInsureInfo whose i, a and rate are all ints.
 */
using System.Collections.Generic;
//数据类型：equipLv

public class EquipInsureInfo
{
    public int i;
    public int a;
    public int rate;
}
public class JDequipLv
{
    public int id;
    /// <summary>
    /// attr is a float, unlike the integer rate and gbCost beside it.
    /// </summary>
    public float attr;
    public List<EquipLvCostInfo> cost;
    public int failLv;
    public int gbCost;
    public EquipInsureInfo insure;
    public int rate;
}
