/*
 * Six action kinds numbered 1 to 6; zero, the field default, matches none.
 */
using UnityEngine;

public enum SkillActionType
{
    NORMAL = 1,
    MOVE_TAKE,
    MOVE_NO_TAKE,
    NO_MOVE_TAKE,
    NO_MOVE_NO_TAKE,
    COOL_TAKE,
}
