//数据类型：fx5

public class JDfx5
{
    /// <summary>
    /// Keyed by text; each row maps one id to one path string.
    /// </summary>
    public string id;
    public string path;
}
