//数据类型：BaseMail

public class JDBaseMail
{
    /// <summary>
    /// All five fields are strings, id included; any left unset is null.
    /// </summary>
    public string content;
    public string icon;
    public string id;
    public string name;
    public string title;
}
