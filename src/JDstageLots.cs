//数据类型：stageLots

public class JDstageLots
{
    /// <summary>
    /// All three columns are ints, so none of them can be null.
    /// </summary>
    public int id;
    public int sub;
    public int vip;
}
