//数据类型：功能获取
/* 功能获取表
 * */

public class JDFunctionAccessTab
{
    public int id;
    public string name;
}
