//数据类型：se

public class JDse
{
    /// <summary>
    /// Row key with a single name string.
    /// </summary>
    public int id;
    public string name;
}
