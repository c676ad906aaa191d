//数据类型：fx9

public class JDfx9
{
    /// <summary>
    /// Same shape as JDfx: a string id mapped to a path string.
    /// </summary>
    public string id;
    public string path;
}
