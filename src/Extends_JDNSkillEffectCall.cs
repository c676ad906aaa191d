using System.Collections.Generic;
//数据类型：技能召唤小怪
/* 技能召唤小怪
 * */

//召唤（麻蛋有多套）
public class SkillCallInfo
{
    public int monster;//召唤怪物id
    public int call_type;//召唤类型
    public int x;//左右偏移
    public int y;//上下偏移
    public int z;//前后偏移
    public List<SkillCallDepInfo> dep_coll;//依赖（召唤时候怪物携带的技能）
}
//依赖
public class SkillCallDepInfo
{
    public int _id;
    public int arg;
}
//主集
public class JDNSkillEffectCall
{
    public int id;
    public string name;//召唤名称，测试
    public List<SkillCallInfo> call_lis;//召唤列表
}
