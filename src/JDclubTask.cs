//数据类型：clubTask

public class JDclubTask
{
    /// <summary>
    /// An int id with two strings, map and scene.
    /// </summary>
    public int id;
    public string map;
    public string scene;
}
