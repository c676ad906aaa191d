//数据类型：errorCode

public class JDerrorCode
{
    /// <summary>
    /// Keyed by text, with the message text in the chinese column.
    /// </summary>
    public string id;
    public string chinese;
}
