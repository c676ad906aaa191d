//数据类型：equipJG

public class JDequipJG
{
    /// <summary>
    /// Row key with a single integer gbCost column beside it.
    /// </summary>
    public int id;
    public int gbCost;
}
