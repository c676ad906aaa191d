/*
 * Declares the SegEffectType and GroundTargetType enums; no code in this file reads them.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public enum SegEffectType
{
    PLAY_FX_EFFECT,
    CREATE_WALL,
    INTO_TARGET,
    DAMAGE_TARGET,
    REIMAGE_TARGET,
    TAKE_BUFF_TARGET,
    SHORTER_SELF_CD,
    FLY_TOWARD_TARGET,
}


public enum GroundTargetType
{
    SELF,
    TARGET,
}
