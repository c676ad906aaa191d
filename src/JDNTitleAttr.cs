using System.Collections.Generic;
//数据类型：称号属性
/* 称号属性表
 * */

public class JDNTitleAttr
{
    public int id;
    public List<AttrEffect> attr;//属性集
    public List<int> skill;//技能
}
