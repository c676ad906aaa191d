//数据类型：carnival

public class JDcarnival
{
    /// <summary>
    /// Only id is an int; dayDesc, dayname and icon are strings.
    /// </summary>
    public string dayDesc;
    public string dayname;
    public string icon;
    public int id;
}
