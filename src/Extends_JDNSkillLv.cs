//数据类型：技能升级（每个数据一配一）
/* 技能升级表
 * */

public class CostRes{
	/// <summary>
	/// The same id and num shape as CostResource in JDNElement.
	/// </summary>
	public int id;
	public int num;
}
public class JDNSkillLv
{
	public int id;
	public int pos;
	public int slv;
	public int ulv;
	public int gb;
	public CostRes item;
}
