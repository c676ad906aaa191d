/*
 * Skill landing point kinds numbered 1 to 6; a zero value matches none.
 */
using UnityEngine;

//
// 技能的落点枚举
//
public enum SkillPointType
{
    SELF = 1, // 自身落点
    TAGERT = 2, // 目标落点
    FIRST_HIT_POS = 3, // 碰撞落点
    BB_COLIDER = 4, // 碰撞位置落点
    BB_OUT = 5, // 飞行结束位置
    JI_CHENG = 6,
}
