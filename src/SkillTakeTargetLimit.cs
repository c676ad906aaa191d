/*
 * Target limits with explicit values 0 to 2; ANY is the zero default.
 */
using UnityEngine;

public enum SkillTakeTargetLimit
{
    ANY = 0, // 任意
    TEAM = 1, // 队伍
    ENEMY = 2, // 敌人
}
