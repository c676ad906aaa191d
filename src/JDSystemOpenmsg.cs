//数据类型：系统开启文本
/* 系统开启文本表
 * */

public class JDSystemOpenmsg
{
    public int id;
    public string des;
}
