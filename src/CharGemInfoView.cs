using System.Collections.Generic;
using UnityEngine;
using GameCore;

/// <summary>
/// The gem tab of the character info: what the player's inlaid gems add up to, one row an
/// attribute.
/// </summary>
public class CharGemInfoView : UIPoolListNode
{
    [UIComponent("AttrNode")]
    private GameObject mAttrNodeObj = null;
    [UIComponent("AttributesPoolList")]
    public UIPoolList AttributesPoolList;

    private List<EffectNodeModel> mAttrModelList = new List<EffectNodeModel>();

    public UserData Data
    {
        get { return m_data as UserData; }
    }

    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        mAttrNodeObj.AddComponent<EffectNode>();
        mAttrNodeObj.SetActive(false);
    }

    public void ResetAndInitialize(UserData userData)
    {
        Initialize(userData);
    }

    public override void Refresh()
    {
        Data.SelfGemAttrEffectList().ConvertToList(ref mAttrModelList, EffectNodeModel.EffectModelConvertorColon, EffectNodeModel.Filter);
        AttributesPoolList.Initialize(mAttrModelList, UIPoolList.E_ScrollOption.ResetToZero);
    }
}
