/*
 * Six take kinds; DUMMY at 0 is what an unset field holds.
 */
using UnityEngine;

public enum SkillEffectTakeType
{
    DUMMY = 0,
    TIME,
    PARENT_LOOP,
    PARENT_NORMAL,
    FOLLOW,
    RELOOP,
}
