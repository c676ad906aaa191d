//数据类型：rewardTable

public class JDrewardTable
{
    public string botton_desc;
    public int csign;
    public string desc;
    public int EOffset;
    /// <summary>
    /// etime and stime are left as unparsed strings, while SOffset and EOffset are ints.
    /// </summary>
    public string etime;
    public int hot;
    public string icon;
    /// <summary>
    /// id is a string here, not an integer key.
    /// </summary>
    public string id;
    public int invalid;
    public string name;
    public int SOffset;
    public int sort;
    public string stime;
    public string style;
}
