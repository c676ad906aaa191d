/*
 * Groups three enums used by SE effects: a player mode, other effect kinds and segment effect
 * types.
 */
using UnityEngine;

public enum SeEffectPlayerMode
{
    SELF = 0,
    ALL,
}

public enum SeOtherType
{
    /// <summary>
    /// Starts at 1, so a zero value matches no kind.
    /// </summary>
    SCREEN_SHAKE = 1,
    CAMERA_SUOJIN,
    FU_KONG,
    CAI_YING,
    HIDE,
    SHOW,
    CHANGE_MAT,
    CALL_NV_WUSHENG,
    JIN_GU,
    GUAN_DENG,
    HIGH_CAMERA,
    ADD_TALENT_SKILL,
}

public enum SegEffectType
{
    IN_OUT = 0,
    TIME_INDEV,
}
