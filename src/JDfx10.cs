//数据类型：fx10

public class JDfx10
{
    /// <summary>
    /// A string id with its path string, shaped like JDfx.
    /// </summary>
    public string id;
    public string path;
}
