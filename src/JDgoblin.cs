//数据类型：goblin

public class JDgoblin
{
    /// <summary>
    /// Row key; boss is the single integer stored against it.
    /// </summary>
    public int id;
    public int boss;
}
