//数据类型：arenaBase1

public class JDarenaBase1
{
    /// <summary>
    /// Same shape as JDarenaBase except that val is a string, not an int.
    /// </summary>
    public string id;
    public string val;
}
