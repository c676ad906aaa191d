//数据类型：fx2

public class JDfx2
{
    /// <summary>
    /// Keyed by text; each row maps one id string to one path.
    /// </summary>
    public string id;
    public string path;
}
