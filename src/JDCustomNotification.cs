//数据类型：隐藏后台推送
/* 隐藏后台推送表
 * */

public class JDCustomNotification
{
    /// <summary>
    /// pusgType is a string, while id and time are ints.
    /// </summary>
    public int id;
    public string pusgType;
    public string title;
    public string msg;
    public int time;
}
