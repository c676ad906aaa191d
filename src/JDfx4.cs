//数据类型：fx4

public class JDfx4
{
    /// <summary>
    /// A string key with one path string, shaped like JDfx.
    /// </summary>
    public string id;
    public string path;
}
