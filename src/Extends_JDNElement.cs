using System.Collections.Generic;
//数据类型：元灵
/* 元灵表
 * */

public class CostResource{
	public int id;
	public int num;
}
public class JDNElement
{
    public int id;
    public int zhiye;//职业
    public int elv;//q
    public int eid;//元灵id
    public int ulv;//最大升级等级，0不限制
    public CostResource sub;
    public List<AttrEffect> attr;//属性集
}
