//数据类型：服务器列表（BannerActivity）
/* 服务器列表表
 * */

public class JDBannerActivity
{
    /// <summary>
    /// Unlike the int-keyed tables, this row's id is a string.
    /// </summary>
    public string id;
    public string pic;
    public string url;
}
