//数据类型：fx7

public class JDfx7
{
    /// <summary>
    /// A string key with one path string, matching JDfx's shape.
    /// </summary>
    public string id;
    public string path;
}
