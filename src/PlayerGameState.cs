/*
 * Three player states: NORMAL at 0, ATTACk at 1 and OVER at 2.
 */
using UnityEngine;

public enum PlayerGameState
{
    NORMAL = 0,
    ATTACk,
    OVER,
}
