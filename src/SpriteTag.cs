/*
 * Three sprite tags; NORMAL at 0 is the default for unset fields.
 */
using UnityEngine;

public enum SpriteTag
{
    NORMAL,
    GOBLIN,
    CALLED,
}
