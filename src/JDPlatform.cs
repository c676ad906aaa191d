//数据类型：平台列表
/* 平台列表表
 * */

public class JDPlatform
{
    /// <summary>
    /// version is an int, while id, branch and name are strings.
    /// </summary>
    public string id;
    public string branch;
    public int version;
    public string name;
}
