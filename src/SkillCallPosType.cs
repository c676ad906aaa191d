/*
 * Summon position types numbered 1 to 3; a zero value matches none.
 */
using UnityEngine;

//
// 召唤坐标类型
//
public enum SkillCallPosType
{
    SELF = 1,
    TARGET,
    MAP,
}
