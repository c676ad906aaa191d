//数据类型：soul

public class JDsoul
{
    /// <summary>
    /// AttrEffectType is an int; name and sound are the row's only strings.
    /// </summary>
    public int AttrEffectType;
    public int id;
    public int key;
    public int max;
    public int model;
    public string name;
    public int num;
    public string sound;
    public int stage;
}
