/*
 * UI sprite kinds: HERO at 0, which unset fields hold, and MONSTER at 1.
 */
using CodeStage.AntiCheat.ObscuredTypes;

//
// ui上的精灵类型，例如该类型
//
public enum R3SpriteType
{
    HERO = 0, // 英雄
    MONSTER, // 怪物
}
