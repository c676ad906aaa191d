/*
 * An equipInherit row: its key and a list of EquipInheritCostInfo entries.
 */
using System.Collections.Generic;
//数据类型：equipInherit

public class JDequipInherit
{
    public int id;
    public List<EquipInheritCostInfo> cost;
}
