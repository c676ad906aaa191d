//数据类型：guidePlot

public class JDguidePlot
{
    public string chat;
    public int group;
}
