//数据类型：人物等级
/* 人物等级表
 * */

public class JDNLevel
{
    public int id;
    public int exp;
}
