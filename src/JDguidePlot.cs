//数据类型：guidePlot

public class JDguidePlot
{
    /// <summary>
    /// Row key; group lets several chat lines share one integer group.
    /// </summary>
    public int id;
    public string chat;
    public int group;
}
