//数据类型：fx8

public class JDfx8
{
    /// <summary>
    /// Keyed by text; each row maps one id string to one path.
    /// </summary>
    public string id;
    public string path;
}
