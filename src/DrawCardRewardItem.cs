/*
 * Reward cell that, after the base refresh, shows its glow effect only when the item's ID is a key
 * in the draw-effect table.
 */
using UnityEngine;
using GameCore;
/// <summary>
/// 摇动奖励代码格子 增加一个特效。
/// </summary>
public class DrawCardRewardItem : ItemView
{
    [UIComponent("UI_baoku_iconglow/UI_baoku_iconglow", UIComponentAttribute.E_KeyType.Hierarchy)]
	public GameObject GlowEffectObj;

    public override void Refresh()
    {
        base.Refresh();
        GlowEffectObj.SetActive(StaticDatar.G.m_drawEffect_dic.ContainsKey(Data.ID));
    }
}
