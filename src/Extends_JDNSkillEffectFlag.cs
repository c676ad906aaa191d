using System.Collections.Generic;
//数据类型：技能生成标记
/* 技能生成标记*/

//目标范围
public class SkillTargetInfo
{
    public int target;//目标类型
    public int target_max;//目标上限
    public int area;//范围类型
    public List<int> area_arg;//范围参数
    public List<int> origin_offset;//原点偏移
}
//力度
public class SePowerInfo
{
    public float x;
    public float y;
    public float z;
}
//主表
public class JDNSkillEffectFlag
{
    public int id;
    public string name;//名称，测试
}
