//数据类型：record

public class JDrecord
{
    /// <summary>
    /// Text key; name and unitName are both strings.
    /// </summary>
    public string id;
    public string name;
    public string unitName;
}
