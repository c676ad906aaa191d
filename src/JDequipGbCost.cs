//数据类型：equipGbCost

public class JDequipGbCost
{
    /// <summary>
    /// Row key; levelup and randAttr are floats, while jg is a whole number.
    /// </summary>
    public int id;
    public int jg;
    public float levelup;
    public float randAttr;
}
