//数据类型：equipJG

public class JDequipJG
{
    public int gbCost;
}
