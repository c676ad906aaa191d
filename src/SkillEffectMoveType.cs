/*
 * Seven movement kinds for skill effects, implicitly numbered 0 to 6.
 */
using UnityEngine;

public enum SkillEffectMoveType
{
    MOVE_POINT,
    CLOSE_TARGET,
    CALL_TARGET,
    FLASH_POINT,
    FLASH_TARGET,
    CARRY_FLY,
    SPEC_POINT,
}
