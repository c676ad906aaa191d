//数据类型：achieveType

public class JDachieveType
{
    /// <summary>
    /// Four fields only: comp and id are ints, name and unitName strings.
    /// </summary>
    public int comp;
    public int id;
    public string name;
    public string unitName;
}
