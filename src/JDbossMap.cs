//数据类型：bossMap

public class JDbossMap
{
    /// <summary>
    /// Only boss_id1, id and rebornTime are ints; the other four fields are strings.
    /// </summary>
    public int boss_id1;
    public string boss_point;
    public string camera;
    public int id;
    public string map;
    public int rebornTime;
    public string scene;
}
