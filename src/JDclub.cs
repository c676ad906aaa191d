//数据类型：club

public class JDclub
{
    /// <summary>
    /// Same shape as JDbattleBase: a string id with an int val.
    /// </summary>
    public string id;
    public int val;
}
