//数据类型：fx3

public class JDfx3
{
    /// <summary>
    /// Same shape as JDfx: a string id mapped to a path string.
    /// </summary>
    public string id;
    public string path;
}
