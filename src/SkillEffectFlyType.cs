/*
 * Chooses between FLY_POINT at 0 and FLY_TARGET at 1 for an effect's flight.
 */
using UnityEngine;

public enum SkillEffectFlyType
{
    FLY_POINT = 0,
    FLY_TARGET,
}
