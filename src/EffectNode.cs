/*
 * Holds the attribute effect rows shown in pooled lists. EffectNodeModel carries the display text
 * and an integer value. Its static converters fill the id, name and value text from an AttrEffect.
 * EffectNode draws a model and compares its IntValue with a copy taken on the previous refresh.
 * When they differ, it shows a signed delta and plays an animation and sound. ClearLastValue drops
 * that copy so the next refresh shows no delta.
 */
using GameCore;
using UnityEngine;

public class EffectNodeModel
{
    public int Index;
    public int EffecetId;
    public string Effect;
    public string Value;
    public int IntValue;

    public EffectNodeModel()
    {

    }

    /// <summary>
    /// The copy is a separate object, so a later change to the bound model does not alter the
    /// snapshot used for the delta.
    /// </summary>
    public EffectNodeModel(EffectNodeModel data)
    {
        Index = data.Index;
        EffecetId = data.EffecetId;
        Effect = data.Effect;
        Value = data.Value;
        IntValue = data.IntValue;
    }

    /// <summary>
    /// The converters leave IntValue and Index unset, so the caller must fill them.
    /// </summary>
    static public void EffectModelConvertor(AttrEffect attrEffect, EffectNodeModel effectModel)
    {
        effectModel.EffecetId = attrEffect.id;
        effectModel.Effect = BasicHelper.AttrName(attrEffect);
        effectModel.Value = BasicHelper.EffectValue(attrEffect);
    }
    
    static public void EffectModelConvertorColon(AttrEffect attrEffect, EffectNodeModel effectModel)
    {
        effectModel.EffecetId = attrEffect.id;
        effectModel.Effect = BasicHelper.AttrName(attrEffect) + "  :";
        effectModel.Value = BasicHelper.EffectValue(attrEffect);
    }

    /// <summary>
    /// Returns true for effects whose val is 0.
    /// </summary>
    static public bool Filter(AttrEffect attrEffect)
    {
        return attrEffect.val == 0;
    }
}

public class EffectNode : UIPoolListNode
{
    [UIComponent("BgSprite", false)]
    public UISprite mBgSprite;
    [UIComponent("ValueLabel", UIComponentAttribute.E_KeyType.Name, true)]
    public UILabel mValueLabel;
    [UIComponent("EffectLabel", UIComponentAttribute.E_KeyType.Name, true)] 
    public UILabel mEffectLabel;
    [UIComponent("AddValueLabel", UIComponentAttribute.E_KeyType.Name, true)] 
    public UILabel mAddValueLabel;
    [UIComponent("AttrEffectAnim", UIComponentAttribute.E_KeyType.Name, false)]
    public UIAnimController mAttrEffectAnim;

    public EffectNodeModel LastValue;

    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
    }
    public EffectNodeModel Data
    {
        get { return m_data as EffectNodeModel; }
    }

    public override void Refresh()
    {
        base.Refresh();

        if (mBgSprite != null)
        {
            // Only rows with an even Index show the background, which gives alternating stripes.
            mBgSprite.enabled = Data.Index % 2 == 0 ? true : false;
        }
       
        mEffectLabel.text = Data.Effect;
        mValueLabel.text = Data.Value;
        // A delta is shown only when a snapshot exists and the value changed. For example, 120
        // then 150 gives "+30", and 150 then 130 gives "-20", whose sign comes from ToString.
        if (LastValue != null)
        {
            int deltaValue = Data.IntValue - LastValue.IntValue;
            if (deltaValue != 0)
            {
                if (mAddValueLabel != null)
                {
                    mAddValueLabel.text = string.Format("{0}{1}", deltaValue > 0 ? "+" : string.Empty, deltaValue.ToString());
                }

                if (mAttrEffectAnim != null)
                {
                    mAttrEffectAnim.Play(null);
                    SoundMgr.GetSingle().play_se("ui_skillup", false, 0.0f, false);
                }
            }
        }
        // A snapshot is taken on every refresh, including the first, so the second refresh is the
        // first one able to show a change.
        LastValue = new EffectNodeModel(Data);      
    }

    public void ClearLastValue()
    {
        LastValue = null;
    }
}
