//数据类型：gemPos

public class JDgemPos
{
    /// <summary>
    /// All five columns are ints, so none of them can be null.
    /// </summary>
    public int equip;
    public int id;
    public int pos;
    public int type;
    public int ulv;
}
