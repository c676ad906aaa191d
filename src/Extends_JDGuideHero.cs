using System.Collections.Generic;
//数据类型：新手引导英雄
/* 新手引导英雄
 * */

//翅膀更新
public class WingInfo
{
    public int id;
    public int lv;
    public int exp;
}
//英雄信息
public class JDGuideHero
{
    public int id;
    public string name;
    public int lv;//等级
    public List<int> skill;//普通技能
    public List<int> equip;//已穿戴装备
    public WingInfo wing;//翅膀信息
}
