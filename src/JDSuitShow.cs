using System.Collections.Generic;
//数据类型：套装展示
/* 套装展示表
 * */

public class JDSuitShow
{
    public int id;
    public int career_id;//职业
    public int order;//展示顺序
    public int suit_id;//套装ID
    public List<int> elist;//套装外部附加属性
    public WingInfo wing;//翅膀信息
}
