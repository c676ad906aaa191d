/*
 * Sprite kinds, SELF at 0 through BOSS at 4, in declared order; HERO, CHARACTER, SPLAYER and
 * TEAM_OUT follow for the fight code that compares with them.
 */
using UnityEngine;

public enum SpriteType
{
    SELF,
    TEAMMATE,
    ENEMY,
    MONSTER,
    BOSS,
    HERO,
    CHARACTER,
    SPLAYER,
    TEAM_OUT,
}
