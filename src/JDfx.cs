//数据类型：fx

public class JDfx
{
    /// <summary>
    /// Keyed by text; each row maps one id string to one path string.
    /// </summary>
    public string id;
    public string path;
}
