//数据类型：armorPart

public class JDarmorPart
{
    /// <summary>
    /// Three fields: desc and icon are strings, id an int.
    /// </summary>
    public string desc;
    public string icon;
    public int id;
}
