/*
 * Skill categories numbered 0 to 2; NORMAL is the zero default.
 */
using CodeStage.AntiCheat.ObscuredTypes;

//
// 技能类别
//
public enum R3FightSkillClassType
{
    NORMAL = 0, // 普通技能
    HUFU, // 法术护符
    EQUIP, // 装备主动
    COMMON1 = NORMAL,
}
