//数据类型：marketRefresh

public class JDmarketRefresh
{
    /// <summary>
    /// All five columns are ints, so none of them can be null.
    /// </summary>
    public int id;
    public int item;
    public int num;
    public int refnum;
    public int type;
}
