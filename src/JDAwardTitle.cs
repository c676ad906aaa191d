//数据类型：成就
/* 成就表
 * */

public class JDAwardTitle
{
    /// <summary>
    /// Here title is an int, as in JDAwardReturn, not text.
    /// </summary>
    public int id;
    public string name;
    public int title;
}
