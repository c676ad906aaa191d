using System.Collections.Generic;
//数据类型：equipInherit

public class JDequipInherit
{
    public List<EquipInheritCostInfo> cost;
}
