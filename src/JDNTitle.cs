//数据类型：称号
/* 称号表
 * */

public class JDNTitle
{
    public int id;
    public string name;
    public int icon;//图标
    public int q;//外框
    public string upColor;//上层色
    public string downColor;//下层色
    public string getDesc;//获取方式
    public int expire;//到期处理1：永久，2：到期失效
    public int zhiye;//职业
}
