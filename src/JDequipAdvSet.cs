//数据类型：equipAdvSet

public class JDequipAdvSet
{
    /// <summary>
    /// Row key; adv is the one integer stored against it.
    /// </summary>
    public int id;
    public int adv;
}
