//数据类型：功能获取详细
/* 功能获取详细表
 * */

public class JDFunctionAccessDetials
{
    /// <summary>
    /// type and jump are ints, alongside the icon, name and desc strings.
    /// </summary>
    public int id;
    public int type;
    public string icon;
    public string name;
    public string desc;
    public int jump;
}
