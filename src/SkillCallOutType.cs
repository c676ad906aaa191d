/*
 * Summon types start at 1, so an unset zero field matches no type.
 */
using UnityEngine;

//
// 召唤怪的类型
//
public enum SkillCallOutType
{
    TIME = 1,
    NUM_LIMIT,
    USE_SKILL,
}
