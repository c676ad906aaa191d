using System.Collections.Generic;
//数据类型：元灵加成属性buffer
/* 元灵加成属性buffer
 * */

public class JDNEleAttr
{
    public int id;
    public int zhiye;//职业
    public int elv;//q
    public List<AttrEffect> attr;//属性集
}
