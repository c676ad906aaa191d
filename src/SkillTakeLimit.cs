/*
 * Casting styles of skills, BEI_DONG at 0 through YIN_DAO_ENEMY at 8; unset fields read as
 * BEI_DONG.
 */
using UnityEngine;


//
// 技能类型
//
public enum SkillTakeLimit
{
    BEI_DONG = 0, // 被动
    NORMAL, // 普通技能
    POINT, // 点技能（需要选择一个地点）
    XU_LI, // 蓄力型技能
    KAI_GUAN, // 开关型技能
    ZI_TAI, // 姿态型技能
    YIN_DAO_SELF, // 引导 施法目标 我
    YIN_DAO_TEAMMATE, // 引导 施法目标 队友
    YIN_DAO_ENEMY, // 引导 施法目标 敌人
}
