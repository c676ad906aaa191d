//数据类型：attrSet

public class JDattrSet
{
    /// <summary>
    /// attr is a nested AttrEffect object that stays null until assigned.
    /// </summary>
    public int id;
    public AttrEffect attr;
    public string name;
}
