using System.Collections.Generic;
//数据类型：首次战斗参数-英雄
/* 首次战斗参数
 * */

//英雄属性
public class FirstBattleHeroAttr{
	public int id;
	public int val;
}
//英雄信息
public class JDFirstBattleHero
{
	public int id;
	public string name;
	public int lv;//等级
	public List<int> skill;//普通技能
	public List<int> equip;//已穿戴装备
	public List<FirstBattleHeroAttr> attr;//属性
    public List<int> equip1;//已穿戴装备
    public List<FirstBattleHeroAttr> attr2;//属性
    public WingInfo wing;//翅膀信息
}
