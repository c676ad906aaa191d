//数据类型：battleMatch

public class JDbattleMatch
{
    /// <summary>
    /// Three int fields: id, max and min, each 0 until assigned.
    /// </summary>
    public int id;
    public int max;
    public int min;
}
