/*
 * Pooled list node that renders one ModeAccessModel as a clickable mode icon. Refresh reads Data
 * and sets the icon, the name gradient and the lock hints, and binds the click handler. It then
 * splits Infomation into two side-by-side labels, anchors the background around them, and sets up
 * the notification badge, tips grid and highlight effect. When GuideCenter lists the node's id in
 * openAnimid, Refresh blocks input and PlayAnim runs a timed unlock sequence that ends by
 * releasing the blocker and signalling the EndAni checkpoint. The remaining public methods start
 * or stop optional UI animations.
 */
using GameCore;
using System;
using System.Reflection;
using UnityEngine;
using NetworkFrame;
using System.Diagnostics;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;

public class ModeAccessNode : UIPoolListNode
{
    [UIComponent("IconSprite")]
    public UISprite mIconSprite;

    [UIComponent("NameLabel")]
    private UILabel mNameLabel;

    [UIComponent("LvLimitLabel")]
    private UILabel mLvLimitLabel;

    [UIComponent("LockHint")]
    private GameObject mLockObj;

    [UIComponent("StageLimitLabel")]
    private UILabel mStageLimitLabel;


	/// <summary>
	/// 信息的图标
	/// </summary>
    [UIComponent("ModeInfo")]
    private GameObject mModeInfoObj;

    [UIComponent("InfoLabel")]
    private UILabel mNormalInfoLabel;

    [UIComponent("NumberLabel")]
    private UILabel mNumberInfoLabel;

    [UIComponent("TextLine")]
    private Transform mTextLine;

    [UIComponent("BgSprite")]
    private UISprite mBgSprite;

    [UIComponent("Notification")]
    private TipNumer mNotificationObj;

    [UIComponent("FadeInAnim")]
    private UIAnimController mFadeInAnim;

    [UIComponent("ResetAlphaAnim")]
    private UIAnimController mResetAlphaAnim;

    [UIComponent("UI_Newicon_get", UIComponentAttribute.E_KeyType.Hierarchy)]
    private GameObject mNewEffectObj;

    [UIComponent("UI_TabMenu_jiesuo")]
    private GameObject UnLockEff;

    [UIComponent("TipsGrid")]
    private GridHelper tipsGridHelper;

    [UIComponent("UI_PVEPlayModePage_EFF")]
    GameObject eff;

    /// <summary>
    /// Tint for the icon while the entry is locked and during the first second of the unlock
    /// animation; unlocked entries get white.
    /// </summary>
    private Color mGrayColor = new Color(0.0f, 0.7f, 1.0f);

    private Color mNameColorTop = Color.white;
    private Color mNameColorBottom = Color.yellow;

    /// <summary>
    /// Darker name gradient for locked entries; mNameColorTop/Bottom is used otherwise.
    /// </summary>
    private Color mLockedNameColorTop = new Color(0.471f, 0.471f, 0.471f);
    private Color mLockedNameColorBottom = new Color(0.2196f, 0.2196f, 0.2196f);
	
    public ModeAccessModel Data {
    	get
	    {
	    	// Null when no data was assigned or it is not a ModeAccessModel, in which case Refresh
	    	// returns early.
	    	return m_data as ModeAccessModel;
	    }
    }

    void Awake()
    {   
        // Binds every [UIComponent] field to its child by name, and this must happen before
        // Refresh uses them; fields with no matching child stay null, which is why most uses below
        // are null-checked.
        UIComponentAttribute.InitComponents(gameObject, this);
    }
    /// <summary>
    /// Unlock sequence: it starts in the locked look, after 1 s switches to normal colors and calls
    /// EndFirstOpen, then after another 1.5 s hides the effect, fires the EndAni checkpoint and
    /// lifts the input block that Refresh set.
    /// </summary>
    void PlayAnim()
    {
        UnityEngine.Debug.LogWarning("PlayAnim:" + Data.id);
        mIconSprite.color = mGrayColor;
        mNameLabel.gradientTop = mLockedNameColorTop;
        mNameLabel.gradientBottom = mLockedNameColorBottom;
        UnLockEff.SetActive(true);
        // The id is copied before waiting, so the delayed EndFirstOpen uses the id this animation
        // started with even if Data changes meanwhile.
        int animId = Data.id;
        Single<TimerMgr>.Instance.GlobalWait(1f, () =>
        {
            mIconSprite.color = Color.white;
            mNameLabel.gradientTop = mNameColorTop;
            mNameLabel.gradientBottom = mNameColorBottom;
            Single<GuideCenter>.Instance.EndFirstOpen(animId);
            Single<TimerMgr>.Instance.GlobalWait(1.5f, () => 
            {
                UnLockEff.SetActive(false);
                Single<GuideCenter>.Instance.CheckPoint("EndAni");
                Blocker.Instance.Block = false;
            });
        });
    }
    public override void Refresh()
    {
        base.Refresh();
        if (Data == null)
            return;

        AtlasBank.Instance.SetSprite(mIconSprite, Data.IconSpriteName, AtlasBank.ATALSTYPE.COMMON1);
        name = "MenuNode" + Data.IconSpriteName;
        mNameLabel.text = Data.Name;
        // Locked entries get the darker gradient, and the icon tint below follows the same flag.
        mNameLabel.gradientTop = Data.IsLocked ? mLockedNameColorTop : mNameColorTop;
        mNameLabel.gradientBottom = Data.IsLocked ? mLockedNameColorBottom : mNameColorBottom;

        // A model-supplied callback replaces the default OnClickCallback.
        if (Data.OnClickCallback != null)
        {
            EventDelegate.Set(m_onClick, Data.OnClickCallback);
        }
        else
        {
            EventDelegate.Set(m_onClick, OnClickCallback);
        }

        mIconSprite.color = Data.IsLocked ? mGrayColor : Color.white;

        // The lock hint shows only for a level limit. The stage label shows only when there is a
        // stage limit and no level limit, so the level limit wins when both are set.
        if (mLockObj != null) {
            mLockObj.SetActive(!string.IsNullOrEmpty(Data.LevelLimit));
        }

        if (mStageLimitLabel != null)
        {
            mStageLimitLabel.gameObject.SetActive(string.IsNullOrEmpty(Data.LevelLimit) && !string.IsNullOrEmpty(Data.StageLimit));
            mStageLimitLabel.text = Data.StageLimit;
        }

        if (mLvLimitLabel != null)
        {
            mLvLimitLabel.text = Data.LevelLimit;
        }

        if (mModeInfoObj != null)
        {
            mModeInfoObj.SetActive(!string.IsNullOrEmpty(Data.Infomation));
        }

        if(UnLockEff != null)
        {
            UnLockEff.SetActive(false);
            // The effect is hidden first. A node whose id waits for its first-open animation then
            // blocks all input until PlayAnim's final timer clears the block.
            if(Single<GuideCenter>.Instance.openAnimid.Contains(Data.id))
            {
                Blocker.Instance.Block = true;
                PlayAnim();
            }
        }

        // Only the first two '&' segments are used. A '[normal]' or '[num]' prefix on the first
        // segment picks which label is right-pivoted on the left: '[num]10:00 &[normal]Open' puts
        // '10:00 ' in the number label pivoted right and 'Open' in the normal label pivoted left.
        // An empty string gives one empty segment, which reaches the centered branch and clears
        // both labels.
        string[] info = Data.Infomation.Split('&');

        if (info.Length >= 2)
        {
            if (info[0].StartsWith("[normal]"))
            {
                if (mNormalInfoLabel != null)
                {
                    mNormalInfoLabel.pivot = UIWidget.Pivot.Right;
                    mNormalInfoLabel.text = info[0].Replace("[normal]", string.Empty);
                }

                if (mNumberInfoLabel != null)
                {
                    mNumberInfoLabel.pivot = UIWidget.Pivot.Left;
                    mNumberInfoLabel.text = info[1].Replace("[num]", string.Empty);
                }
            }
            else if (info[0].StartsWith("[num]"))
            {
                if (mNumberInfoLabel != null)
                {
                    mNumberInfoLabel.pivot = UIWidget.Pivot.Right;
                    mNumberInfoLabel.text = info[0].Replace("[num]", string.Empty);
                }

                if (mNormalInfoLabel != null)
                {
                    mNormalInfoLabel.pivot = UIWidget.Pivot.Left;
                    mNormalInfoLabel.text = info[1].Replace("[normal]", string.Empty);
                }
            }
            else
            {
                // With no recognised prefix, the first segment is centered in the normal label and
                // the second is not displayed.
                if (mNormalInfoLabel != null)
                {
                    mNormalInfoLabel.pivot = UIWidget.Pivot.Center;
                    mNormalInfoLabel.text = info[0];
                }
            }
        }
        else if (info.Length >= 1)
        {
            // Single segment: the prefixed label takes the text and the other is emptied, keeping
            // the right/left pivot pair that UpdateBgSprite relies on.
            if (info[0].StartsWith("[normal]"))
            {
                if (mNormalInfoLabel != null)
                {
                    mNormalInfoLabel.pivot = UIWidget.Pivot.Right;
                    mNormalInfoLabel.text = info[0].Replace("[normal]", string.Empty);
                }

                if (mNumberInfoLabel != null)
                {
                    mNumberInfoLabel.pivot = UIWidget.Pivot.Left;
                    mNumberInfoLabel.text = string.Empty;
                }

            }
            else if (info[0].StartsWith("[num]"))
            {
                if (mNumberInfoLabel != null)
                {
                    mNumberInfoLabel.pivot = UIWidget.Pivot.Right;
                    mNumberInfoLabel.text = info[0].Replace("[num]", string.Empty);
                }

                if (mNormalInfoLabel != null)
                {
                    mNormalInfoLabel.pivot = UIWidget.Pivot.Left;
                    mNormalInfoLabel.text = string.Empty;
                }
            }
            else
            {
                if (mNormalInfoLabel != null)
                {
                    mNormalInfoLabel.pivot = UIWidget.Pivot.Center;
                    mNormalInfoLabel.text = info[0];
                }

                if (mNumberInfoLabel != null)
                {
                    mNumberInfoLabel.text = string.Empty;
                }
            }
        }
        

        // Must follow the label updates because UpdateBgSprite chooses its anchors from the pivots
        // just set.
        UpdateBgSprite();

        if (mTextLine != null)
        {
            // Centres the text line's contents on the parent origin: contents centred at x = 12 in
            // its own space put it at x = -12.
            Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(mTextLine);
            mTextLine.localPosition = Vector3.right * -bound.center.x;
        }

        if (mNotificationObj == null)
            return;

        // Without tagListener the badge is evaluated once per refresh. The type named by
        // NotificationMgr, or by RelatedPageName when that is empty, is looked up by name in the
        // running assembly and its public static ShowNotification is called. True shows '!', while
        // a missing type or method leaves the badge empty.
        if (!Data.tagListener)
        {
            mNotificationObj.RemoveListener();
            mNotificationObj.autoTrigger = false;
            mNotificationObj.TargetPage = string.Empty;
            bool tag = false;
            if (!string.IsNullOrEmpty(Data.NotificationMgr))
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                Type t = assembly.GetType(Data.NotificationMgr);
                if (t != null)
                {
                    MethodInfo minfo = t.GetMethod("ShowNotification", BindingFlags.Static | BindingFlags.Public);
                    if (minfo != null)
                    {
                        // The method must take no parameters and return bool, since it is called
                        // with an empty argument array and its result is cast.
                        tag = (bool)minfo.Invoke(null, new string[0]);
                    }
                }
            }
            else
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                Type t = string.IsNullOrEmpty(Data.RelatedPageName) ? null : assembly.GetType(Data.RelatedPageName);
                if (t != null)
                {
                    MethodInfo minfo = t.GetMethod("ShowNotification", BindingFlags.Static | BindingFlags.Public);
                    if (minfo != null)
                    {
                        tag = (bool)minfo.Invoke(null, new string[0]);
                    }
                }
            }

            mNotificationObj.Show(tag ? "!" : string.Empty);
        }
        else
        {
            // With tagListener the badge subscribes under the same name instead of querying once.
            mNotificationObj.autoTrigger = false;
            if (!string.IsNullOrEmpty(Data.NotificationMgr))
            {
                mNotificationObj.AddListener(Data.NotificationMgr);
            }
            else
            {
                mNotificationObj.AddListener(Data.RelatedPageName);
            }                
        }

        // Tips come from this id's system-open row as a comma-separated string, one grid entry per
        // item, and the grid also gets the lock state.
        if (tipsGridHelper != null && StaticDatar.GetSingle().m_SystemOpen_dic.ContainsKey(Data.id)) 
        {
            tipsGridHelper.locked = Data.IsLocked;
            tipsGridHelper.ArrayData = StaticDatar.GetSingle().m_SystemOpen_dic.GetElement(Data.id).tips.Split(',');            
        }

        if (eff != null)
        {
            // The highlight effect shows only for ids 3 and 7 while unlocked; every other case
            // hides it.
            if (Data.id==3 || Data.id==7)
            {
                if (!Data.IsLocked)
                {
                    eff.SetActive(true);
                }
                else
                {
                    eff.SetActive(false);
                }
            }
            else
            {
                eff.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Stretches the background over both info labels with 10 units of padding per side. Both
    /// labels are reset to the parent origin, so a right-pivoted label extends left and a
    /// left-pivoted one extends right. The left anchor goes to the right-pivoted normal label, or
    /// otherwise to the number label, and the right anchor to the other one. Does nothing unless
    /// the background and both labels exist.
    /// </summary>
    private void UpdateBgSprite()
    {
        if (mBgSprite == null || mNumberInfoLabel == null || mNormalInfoLabel == null)
            return;

        mNormalInfoLabel.transform.localPosition = Vector3.zero;
        mNumberInfoLabel.transform.localPosition = Vector3.zero;

        if (mNormalInfoLabel.pivot == UIWidget.Pivot.Right)
        {
            mBgSprite.leftAnchor.Set(mNormalInfoLabel.transform, 0, -10);
            mBgSprite.rightAnchor.Set(mNumberInfoLabel.transform, 1, 10);
        }
        else
        {
            mBgSprite.leftAnchor.Set(mNumberInfoLabel.transform, 0, -10);
            mBgSprite.rightAnchor.Set(mNormalInfoLabel.transform, 1, 10);
        }
        mBgSprite.ResetAndUpdateAnchors();
    }

    /// <summary>
    /// Default click action: an empty RelatedPageName sends CULTIVATE_EVENT with 0; otherwise that
    /// page is opened by name.
    /// </summary>
    void OnClickCallback()
    {
        if(string.IsNullOrEmpty(Data.RelatedPageName)){
            Single<EventManager>.Instance.SendEvent<int>("CULTIVATE_EVENT", 0);
        }
        else{
            Single<UIHandler>.Instance.ShowPage(Data.RelatedPageName);
        }
    }

    /// <summary>
    /// This and the next two methods do nothing when their animation child is absent.
    /// </summary>
    public void FadeInAnim()
    {
        if (mFadeInAnim != null)
        {
            mFadeInAnim.Play();
        }
    }

    public void StopFadeInAnim()
    {
        if (mFadeInAnim != null)
        {
            mFadeInAnim.Stop();
        }
    }

    public void ResetAlphaAnim()
    {
        if (mResetAlphaAnim != null)
        {
            mResetAlphaAnim.Play();
        }
    }

    /// <summary>
    /// Hides the new-item effect each time the node becomes active.
    /// </summary>
    void OnEnable()
    {
        if (mNewEffectObj != null)
        {
            mNewEffectObj.SetActive(false);
        }
    }
}
