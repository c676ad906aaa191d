/*
 * Holds one value, IN_EFFECT at 1; a zero value matches nothing here.
 */
using UnityEngine;

public enum SkillTakeLimitType
{
    IN_EFFECT = 1, // 技能效果可以中断
}
