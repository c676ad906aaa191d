//数据类型：cmaps

public class JDcmaps
{
    /// <summary>
    /// Keyed by text rather than a number; val is the row's only other column.
    /// </summary>
    public string id;
    public string val;
}
