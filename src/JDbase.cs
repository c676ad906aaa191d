//数据类型：base

public class JDbase
{
    /// <summary>
    /// A string id paired with a string val, both null until assigned.
    /// </summary>
    public string id;
    public string val;
}
