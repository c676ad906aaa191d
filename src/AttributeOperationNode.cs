/*
 * A pooled list row that shows one attribute's icon, name, value, progress and increase button
 * from an AttributeOperationNodeModel. It also plays an add-point animation when the int event
 * "TopLvAddAttrAnim" carries its attribute id. Awake adds the listener and OnDestroy removes it,
 * so every live row hears each broadcast and checks AttrId itself.
 */
using System;
using UnityEngine;

public class AttributeOperationNodeModel
{
    public int AttrId;
    public bool ReachMax;
    public string IconName;
    public string AttrName;
    public string Value;
    public string Progress;
    public BtnModel IncBtnModel=new BtnModel();
}

public class AttributeOperationNode:UIPoolListNode
{
    [UIComponent(name ="IconSprite")]
    protected UISprite mIconSprite;
    [UIComponent(name ="AttrNameLabel")]
    protected UILabel mAttrNameLabel;
    [UIComponent(name ="AttrValueLabel")]
    protected UILabel mAttrValueLabel;
    [UIComponent(name ="ProgressLabel")]
    protected UILabel mProgressLabel;
    [UIComponent(name ="IncreaseButton")]
    protected BtnView mIncreaseButton;
    [UIComponent (name ="AddPointEffect")]
    protected UIAnimController mLvUpAnim;
    [UIComponent (name ="ReachMax")]
    protected GameObject mReachMaxObj;
    [UIComponent(path = "UI_TopLvPage_jiadian/UI_TopLvPage_jiadian", type = UIComponentAttribute.E_KeyType.Hierarchy)]
    protected GameObject mAddEffectObj;
    void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject,this);
        GameCore.Single<GameCore.EventManager>.Instance.AddListener<int>("TopLvAddAttrAnim", PlayAnimation);
    }
    public AttributeOperationNodeModel Data
    {
        get { return m_data as AttributeOperationNodeModel; }
    }
    public override void Refresh()
    {
        base.Refresh();
        mIconSprite.spriteName=Data.IconName;
        mAttrNameLabel.text=Data.AttrName;
        mAttrValueLabel.text=Data.Value;
        mProgressLabel.text=Data.Progress;
        mIncreaseButton.Initialize(Data.IncBtnModel);
        // Only the ReachMax object is checked for null, so a row without that child still
        // refreshes.
        if(mReachMaxObj!=null)
        {
            mReachMaxObj.SetActive(Data.ReachMax);
        }
    }
    void PlayAnimation(int attrId)
    {
        // Data is null until a model of this type is bound, so broadcasts that arrive before then
        // are ignored.
        if(Data!=null )
        {
            if(attrId==Data.AttrId )
            {
                // Stopping before playing restarts the effect from its start when the same
                // attribute is raised again while it is still running; the hierarchy effect object
                // is hidden first.
                mLvUpAnim.Stop();
                mAddEffectObj.SetActive(false);
                mLvUpAnim.Play(null);
            }
        }
    }
    void OnDestroy()
    {
        GameCore.Single<GameCore.EventManager>.Instance.RemoveListener<int>("TopLvAddAttrAnim", PlayAnimation);
    }
    void OnEnable ()
    {
        // Each enable starts with the hierarchy effect object hidden, so a row that is shown again
        // carries no leftover effect.
        if (mAddEffectObj != null)
        {
            mAddEffectObj.SetActive(false);
        }
    }
}
