/*
 * Eleven damage combinations numbered 1 to 11; an unset zero field matches none of them.
 */
using UnityEngine;

public enum SkillDamageType
{
    ATTACK_HURT = 1,
    ATTACK_ZHILIAO,
    ATTACK_DOT_HURT,
    ATTACK_DOT_ZHILIAO,
    ATTACK_DOT_XISHOU,
    HURT_ZHILIAO,
    ZHILIAO_HURT,
    HURT_DOT_ZHILIAO,
    ZHILIAO_DOT_HURT,
    HURT_XISHOU,
    ZHILIAO_XISHOU,
}
