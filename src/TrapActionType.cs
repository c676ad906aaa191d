/*
 * Three trap action types numbered 1 to 3; zero matches none.
 */
using UnityEngine;

public enum TrapActionType
{
    ENEMY_COL = 1,
    TEAM_COL,
    TIME,
}
