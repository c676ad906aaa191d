//数据类型：服务器列表（分支）
/* 服务器列表表
 * */

public class JDBranch
{
    /// <summary>
    /// Every field here, the id included, is stored as a string.
    /// </summary>
    public string id;
    public string name;
    public string MHost;
}
