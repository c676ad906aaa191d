/*
 * Weapon grip kinds numbered 1 to 8 in declared order; zero matches no grip.
 */
using UnityEngine;


//
// 武器持握类型
//
public enum WeaponTakeType
{
    SWORD_SHIELD = 1, // 剑盾
    TWO_HAND_AXE, // 双手斧
    MACE_SHIELD, // 钉锤盾
    TWO_HAND_SWORD, // 双手剑
    BLADES, // 双刀
    TWO_HAND_BOW, // 双手弓箭
    TWO_HAND_STAFF, // 双手法杖
    TWO_HAND_WAND, // 双手咒文
}
