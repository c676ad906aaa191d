//数据类型：arenaBase

public class JDarenaBase
{
    /// <summary>
    /// id is a string here; JDarenaBase1 has the same shape with a string val.
    /// </summary>
    public string id;
    public int val;
}
