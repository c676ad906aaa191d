//数据类型：怪物掉落金币数量
/* 怪物掉落金币数量表
 * */

public class JDMonster_gold
{
	/// <summary>
	/// Holds two min and max pairs, gold and jgc, as ints.
	/// </summary>
	public int id;
	public int gold_min;
    public int gold_max;
    public int jgc_min;
    public int jgc_max;
}
