//数据类型：fx6

public class JDfx6
{
    /// <summary>
    /// Same shape as JDfx: a string id mapped to a string path.
    /// </summary>
    public string id;
    public string path;
}
