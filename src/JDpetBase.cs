//数据类型：petBase

public class JDpetBase
{
    public string ani;
    public string icon;
    public int id;
    public int maxLv;
    public int maxRank;
    public string name;
    public int npcid;
    public string title;
    public int unlock;
}
