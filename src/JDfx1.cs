//数据类型：fx1

public class JDfx1
{
    /// <summary>
    /// Same shape as JDfx: a string id mapped to a string path.
    /// </summary>
    public string id;
    public string path;
}
