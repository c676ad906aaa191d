/*
 * Skill area shapes, POINT at 0 through HUANXING at 4, in declared order.
 */
using UnityEngine;

//
// 技能区域类型
//
public enum SkillAreaType
{
    POINT,
    JUXING,
    YUANXING,
    SHANXING,
    HUANXING,
}
