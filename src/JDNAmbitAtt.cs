using System.Collections.Generic;
//数据类型：征途加成
/* 征途加成
 * */

public class JDNAmbitAtt
{
    public int id;
    public int zhiye;//职业
    public int floor;//层级
    public List<AttrEffect> attr;//属性集
    public List<int> skill;//技能
    public int head;//称号
}
