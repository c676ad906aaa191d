//数据类型：bossExtra

public class JDbossExtra
{
    /// <summary>
    /// Five int fields and nothing else; each reads 0 until assigned.
    /// </summary>
    public int id;
    public int add;
    public int cost;
    public int rebornCost;
    public int type;
}
