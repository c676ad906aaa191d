/*
 * Five sprite kinds, SELF at 0 through BOSS at 4, in declared order.
 */
using UnityEngine;

public enum SpriteType
{
    SELF,
    TEAMMATE,
    ENEMY,
    MONSTER,
    BOSS,
}
