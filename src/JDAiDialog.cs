//数据类型：行为树配置表
/* 行为树（怪物AI）对话库
 * */

//对话
public class JDAiDialog
{
    public int id;
    public string dialog;//对话内容
}
