//数据类型：轮播内容（BroadCast）
/* 轮播内容表
 * */

public class JDBroadCast
{
    /// <summary>
    /// The same pair of id and des strings as the JDMsgList record shapes.
    /// </summary>
    public string id;
    public string des;
}
