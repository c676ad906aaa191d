/*
 * Two three-int records and a row that pairs an id with a list of JDNSkillSub entries.
 */
using System.Collections.Generic;
//数据类型：技能
/* 技能表
 * */

//进阶限制类型
public class NSkillTakeLimit
{
    public int l;
    public int a1;
    public int a2;
}
//技能特效信息
public class SkillEffectInfo
{
    public int e;
    public int t;
    public int a;
}
//其他
public class JDNSkill
{
    public int id;
    public List<JDNSkillSub> Coll;
}
