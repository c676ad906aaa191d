//数据类型：clubBase1

public class JDclubBase1
{
    /// <summary>
    /// Same shape as JDbase: a string id and a string val.
    /// </summary>
    public string id;
    public string val;
}
