//数据类型：level

public class JDlevel
{
    /// <summary>
    /// Row key; the five max columns beside it are all ints.
    /// </summary>
    public int id;
    public int energyMax;
    public int equipMax;
    public int friendMax;
    public int itemMax;
    public int powerMax;
}
