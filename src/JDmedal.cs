//数据类型：medal

public class JDmedal
{
    /// <summary>
    /// Row key with a single name string.
    /// </summary>
    public int id;
    public string name;
}
