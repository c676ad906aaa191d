//数据类型：attrSet

public class JDattrSet
{
    public AttrEffect attr;
    public string name;
}
