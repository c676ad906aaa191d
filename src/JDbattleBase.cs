//数据类型：battleBase

public class JDbattleBase
{
    /// <summary>
    /// Same shape as JDarenaBase: a string id with an int val.
    /// </summary>
    public string id;
    public int val;
}
