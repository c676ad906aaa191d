//数据类型：加载提示
/* 加载提示表
 * */

public class JDTipsLoading
{
    /// <summary>
    /// An int id followed by two text fields, name and des.
    /// </summary>
    public int id;
    public string name;
    public string des;
}
