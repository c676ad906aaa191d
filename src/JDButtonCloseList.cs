//数据类型：前端关闭请求列表（包体脚本）（ButtonCloseList）
/* 前端关闭请求列表表
 * */

public class JDButtonCloseList
{
    public string id;//ID
    public string page;//页面
    public int op_style;//请求操作类型1=url,2=api,3=其他指令
    public float t;//动画时间单位做秒
    public string msg;//请求结果士气
}
