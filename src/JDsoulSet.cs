//数据类型：soulSet

public class JDsoulSet
{
    /// <summary>
    /// chapterName is an int, unlike the string name beside it.
    /// </summary>
    public int AttrEffectType;
    public int chapterName;
    public int id;
    public string name;
    public int num;
}
