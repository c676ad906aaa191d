/*
 * Shows one enchant level in a pooled list node: Refresh reads the level from its EnchantNodeModel
 * and sets the icon sprite, the tints and the moon or sun effect. EnchantAnimation reaches
 * IconSprite through this component to fly the icon.
 */
using UnityEngine;

public class EnchantNodeModel
{
    public int Level;
}

public class EnchantNode : UIPoolListNode {
    [UIComponent("BgSprite", UIComponentAttribute.E_KeyType.Name, true)]
    UISprite mBgSprite;
    [UIComponent("ColorSprite", UIComponentAttribute.E_KeyType.Name, true)]
    UISprite mColorSprite;
    [UIComponent("IconSprite", UIComponentAttribute.E_KeyType.Name, true)]
    public UISprite IconSprite;

    private Color mYellew = GameCore.Utility.GetColorFrom255(255, 255, 92, 255);

    [UIComponent("UI_EnchantPage_moon", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mMoonEffectObj;
    [UIComponent("UI_EnchantPage_sun", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mSunEffectObj;

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
    }

    /// <summary>
    /// Null when the node's data is not an EnchantNodeModel.
    /// </summary>
    public EnchantNodeModel Data
    {
        get
        {
            return m_data as EnchantNodeModel;
        }
    }

    public override void Refresh()
    {
        // Level 0 hides the icon, levels 4 and up are tinted yellow, and level 1 or below keeps
        // the colour sprite white; the moon shows only at 4 and the sun only at 5.
        IconSprite.spriteName = "fm0" + Data.Level;
        IconSprite.gameObject.SetActive(Data.Level > 0);
        IconSprite.color = Data.Level >= 4 ? mYellew : Color.white;

        mColorSprite.color = SpriteColorDict.ins.GetColor("role_item_bg", Data.Level);
        if (Data.Level <= 1)
        {
            mColorSprite.color = Color.white;
        }

        mMoonEffectObj.SetActive(Data.Level == 4);
        mSunEffectObj.SetActive(Data.Level == 5);
    }
}
