/*
 * Flight modes for skill effects, NORMAL at 0 through HIGH_PAOWU at 4.
 */
using UnityEngine;


public enum SkillEffectFlyMode
{
    NORMAL = 0,
    REBACK,
    LOW_PAOWU,
    MID_PAOWU,
    HIGH_PAOWU,
}
