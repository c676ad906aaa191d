//数据类型：征途层级
/* 征途层级
 * */

public class JDNAmbit
{
    public int id;
    public int exp;//获取的征服值
    public int ulv;//当前层级使用的peakMonster(键值,peakMonster表id)
    public int battle;//推荐战力
}
