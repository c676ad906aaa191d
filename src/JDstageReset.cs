//数据类型：stageReset

public class JDstageReset
{
    /// <summary>
    /// Row key with a single integer sub.
    /// </summary>
    public int id;
    public int sub;
}
