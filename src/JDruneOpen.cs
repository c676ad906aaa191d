//数据类型：runeOpen

public class JDruneOpen
{
    /// <summary>
    /// All three columns are ints, so none of them can be null.
    /// </summary>
    public int id;
    public int lv;
    public int type;
}
