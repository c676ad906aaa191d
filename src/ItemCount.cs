//道具数量：道具 i、数量 a

public class ItemCount
{
    public int i;
    public int a;
}
//装备升级消耗
public class EquipLvCostInfo : ItemCount
{
}
//装备精工消耗
public class EquipJgCostInfo : ItemCount
{
}
//装备继承消耗
public class EquipInheritCostInfo : ItemCount
{
}
//符文升阶消耗
public class RuneRankUpInfo : ItemCount
{
}
