//数据类型：转盘基础数据
/* 转盘基础数据表
 * */

public class JDSpinWinBase
{
	public string id;
	public int val;
}
