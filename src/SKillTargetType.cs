/*
 * Ten skill target kinds; JICHENG at 0 is what an unset field holds.
 */
using UnityEngine;

public enum SKillTargetType
{
    JICHENG = 0,
    TARGET,
    SELF,
    ENEMY_AREA,
    TEAM_AREA,
    ENEMY_WITHOUT_TARGET,
    TEAM_WITTHOUT_TARGET,
    TEAM_WITHOUT_SELF,
    ATTACKER,
    ENEMY_WITHOUT_JICHENG,
}
