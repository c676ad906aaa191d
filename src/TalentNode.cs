/*
 * Displays one node of the talent map. Refresh reads the TalentNodeModel bound to the base view
 * and positions, tints and labels the node from its locked, selected, gray and style flags, then
 * loads the icon asynchronously. Awake subscribes PlayActiveEffect to the "TalentActive" event and
 * OnDestroy removes it, so every live node hears each activation but only a node whose TalentId
 * matches replays its effect. An icon name of "-" marks a node without an icon: such a node hides
 * its texture and, when unlocked, shows its notification badge.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;

public class TalentNode : SelectableView {

    [UIComponent("Lock", UIComponentAttribute.E_KeyType.Name, true)] 
    public GameObject mLockObject;
    [UIComponent("Bg", UIComponentAttribute.E_KeyType.Name, true)]
    public GameObject mBgObject;
    [UIComponent("LinkedLine", UIComponentAttribute.E_KeyType.Name, true)]
    public LinkedLine LinkedLine;
    [UIComponent("LvLabel", UIComponentAttribute.E_KeyType.Name, true)] 
    public UILabel mLvLabel;
    [UIComponent("LvNumLabel", UIComponentAttribute.E_KeyType.Name, true)]
    public UILabel mLvNumLabel;
    [UIComponent("IconTexture", UIComponentAttribute.E_KeyType.Name, true)] 
    public UITexture mIconTexture;
    [UIComponent("SelectSprite", UIComponentAttribute.E_KeyType.Name, true)]
    public GameObject mSelectObject;
    [UIComponent("NameLabel", false)]
    public UILabel mNameLabel;
    [UIComponent("PlusSprite", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mPlusSpriteObj;
    [UIComponent("CircleSprite2", UIComponentAttribute.E_KeyType.Name, true)]
    public UISprite mCircleSprite2;
    [UIComponent("Notification", UIComponentAttribute.E_KeyType.Name, true)]
    GameObject mNotificationObj;
    [UIComponent("UI_TalentPage_tianfuixuanze", UIComponentAttribute.E_KeyType.Name, true)]
    public GameObject mActiveEffectObj;
    [UIComponent("UI_TalentPage_glow", UIComponentAttribute.E_KeyType.Name, true)]
    public GameObject SelectHintObj;
    /// <summary>
    /// Widgets that Refresh recolours together. Awake fills it with the circle sprite and the icon
    /// texture, so it holds those two entries.
    /// </summary>
    List<UIWidget> mGrayWidgets = new List<UIWidget>();
    /// <summary>
    /// Tint for unlocked, unselected nodes whose model reports IsGray. The dark variant below is
    /// used for every locked node.
    /// </summary>
    Color mGrayColor = new Color(0f / 255, 183f / 255, 1f);
    Color mDarkGrayColor = new Color(0f / 255, 0.27f, 1f);
    
    public override void Awake()
    {
        base.Awake();
        if (mActiveEffectObj != null)
        {
            mActiveEffectObj.SetActive(false);
        }
        mGrayWidgets.Add(mCircleSprite2);
        mGrayWidgets.Add(mIconTexture);
        mSelectObject.SetActive(false);
        mLockObject.SetActive(false);
        // Paired with the RemoveListener in OnDestroy, so a destroyed node no longer receives the
        // event.
        Single<EventManager>.Instance.AddListener<int>("TalentActive", PlayActiveEffect);
    }


    public TalentNodeModel Data
    {
        get
        {
            // Casts the base view's data and yields null when nothing of this type is bound;
            // PlayActiveEffect checks for that null.
            return m_data as TalentNodeModel;
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        // Vector3.one acts as a marker for "no map position" and leaves the prefab's own placement
        // untouched.
        if (Data.MapPos != Vector3.one)
        {
            this.transform.localPosition = Data.MapPos;
        }
        mSelectObject.SetActive(Data.IsSelected);
        if (mLvNumLabel != null)
        {
            mLvNumLabel.text = Data.UnlockedLv.ToString();
        }
        // Locked nodes ignore the selection and gray flags. Both widgets get the dark tint, and
        // both level labels turn red with no outline.
        if (Data.IsLocked)
        {
            mBgObject.SetActive(true);
            if (mPlusSpriteObj != null)
            {
                mPlusSpriteObj.SetActive(false);
            }
            mIconTexture.gameObject.SetActive(true);
            for (int i = 0; i < mGrayWidgets.Count; i++)
            {
                mGrayWidgets[i].color = mDarkGrayColor;
            }            
            mLvLabel.effectStyle = UILabel.Effect.None;
            mLvNumLabel.effectStyle = UILabel.Effect.None;
            mLvLabel.color = Color.red;
            mLvNumLabel.color = Color.red;
        }            
        else
        {
            // When unlocked, the background appears only for the Border style.
            mBgObject.SetActive(Data.Style == TalentNodeStyle.Border);
            if (mPlusSpriteObj != null)
            {
                mPlusSpriteObj.SetActive(true);
            }
            mIconTexture.gameObject.SetActive(Data.Icon != "-");
            for (int i = 0; i < mGrayWidgets.Count; i++)
            {
                // Selection wins over gray. An unlocked selected node is white; otherwise IsGray
                // picks the gray tint.
                mGrayWidgets[i].color = Data.IsSelected ? Color.white : (Data.IsGray ? mGrayColor : Color.white); ;
            }             
            mLvLabel.effectStyle = Data.IsSelected ? UILabel.Effect.Outline8 : UILabel.Effect.None;
            mLvNumLabel.effectStyle = Data.IsSelected ? UILabel.Effect.Outline8 : UILabel.Effect.None;
            mLvLabel.color = Color.white;
            mLvNumLabel.color = Color.white;
        }
        if (Data.Icon != "-")
        {
            // The texture is assigned inside the callback, whenever the handler delivers it, so
            // the icon can appear after Refresh has returned.
            Single<ResourceLoad.TextureHandler>.Instance.LoadTalentIcon(Data.Icon, delegate(Texture2D texture) { mIconTexture.mainTexture = texture; });
        }
        if (mNameLabel != null)
        {
            mNameLabel.text = Data.Name;
        }
        if (mNotificationObj != null)
        {
            // The badge appears only for an unlocked node that has no icon.
            mNotificationObj.SetActive(Data.Icon == "-" && !Data.IsLocked);
        }
    }

    /// <summary>
    /// Effects are switched off each time the node is enabled, so an effect left active earlier
    /// does not show when the node reappears.
    /// </summary>
    void OnEnable()
    {
        if (mActiveEffectObj != null)
        {
            mActiveEffectObj.SetActive(false);
        }
        if (SelectHintObj != null)
        {
            SelectHintObj.SetActive(false);
        }       
    }
    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<int>("TalentActive", PlayActiveEffect);
    }

    public void PlayActiveEffect(int talentId)
    {
        if (mActiveEffectObj != null && Data != null && talentId == Data.TalentId)
        {
            // Deactivating first restarts the effect even if it is already active, so repeated
            // activations replay it.
            mActiveEffectObj.SetActive(false);
            mActiveEffectObj.SetActive(true);
        }
    }
}
