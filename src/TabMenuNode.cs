/*
 * Defines the model for a tab menu entry and the node that shows it. Refresh reads the model from
 * the base node's m_data, then sets the icon, name, level badge, click handler, tint and
 * notification badge. PlayAnim plays a timed unlock effect for first-open entries, sharing the
 * tint color and effect object with Refresh.
 */
using GameCore;
using System;
using UnityEngine;

public class TabMenuNodeModel : TabModel
{
    public string IconSpriteName;
    public int LimitLevel;
    public int openid;
    public EventDelegate OnClickCallback;
    /// <summary>
    /// Used both as a type name looked up by reflection in Refresh and as the page opened on click.
    /// </summary>
    public string RelatedPageName = "a";
}

public class TabMenuNode : TrainMenuNode
{
    [UIComponent("LvLimit", UIComponentAttribute.E_KeyType.Name)]
    public GameObject mLimitLvObj;

    [UIComponent("LvLabel", UIComponentAttribute.E_KeyType.Name)]
    public UILabel mLimitLvLebal;

    [UIComponent("Notification", UIComponentAttribute.E_KeyType.Name)]
    public GameObject NotificationObj;

    [UIComponent("UI_TabMenu_jiesuo", UIComponentAttribute.E_KeyType.Name)]
    public GameObject UnLockEff;

    /// <summary>
    /// Applied to locked or first-open icons; PlayAnim resets the icon to white after the first
    /// wait.
    /// </summary>
    private Color mGrayColor = new Color(0, 0.3843f, 1.0f);

    public TabMenuNodeModel Data
    {
        get
        {
            // Null when m_data is not a TabMenuNodeModel, which makes PlayAnim return early.
            return m_data as TabMenuNodeModel;
        }
    }

    public void PlayAnim()
    {
        if (Data == null) return;

        if (Single<GuideCenter>.Instance.IsFirstOpen(Data.openid))
        {
            Debug.Log("PlayAnim:" + Data.openid);
            IconSprite.color = mGrayColor;
            // Turning the effect off before on restarts it if it is already active.
            UnLockEff.SetActive(false);
            UnLockEff.SetActive(true);

            // 播放解锁动画
            Single<TimerMgr>.Instance.GlobalWait(1, delegate()
            {
                IconSprite.color = Color.white;

                // 1.5秒后，隐藏解锁特效
                Single<TimerMgr>.Instance.GlobalWait(1.5f, delegate()
                {
                    UnLockEff.SetActive(false);
                    // Runs after both waits, about 2.5 seconds in all, so IsFirstOpen stays true
                    // until then.
                    Single<GuideCenter>.Instance.EndFirstOpen(Data.openid);
                });
            });

        }
    }

    public override void Refresh()
    {
        base.Refresh();
        IconSprite.spriteName = Data.IconSpriteName;
        this.name = "EntrayNode" + Data.ID;

        // A LimitLevel of zero or less hides the badge, though the label text is still set.
        mLimitLvObj.SetActive(Data.LimitLevel > 0);
        mLimitLvLebal.text = Data.LimitLevel.ToString();

        if (Data.OnClickCallback != null)
        {
            EventDelegate.Set(m_onClick, Data.OnClickCallback);
        }
        else
        {
            // Without a model callback, a click opens RelatedPageName.
            EventDelegate.Set(m_onClick, this.OnClickCallback);
        }

        if (UnLockEff != null) UnLockEff.SetActive(false); 
        if (Data.LimitLevel > 0 || Single<GuideCenter>.Instance.IsFirstOpen(Data.openid)) IconSprite.color = mGrayColor;

        // 主要是用来根据类里面的一个ShowNotification方法判断是否要有效果
        bool bShow = false;
        System.Reflection.Assembly ab = System.Reflection.Assembly.GetExecutingAssembly();
        // Searches only the executing assembly; no match leaves bShow false.
        Type T = ab.GetType(Data.RelatedPageName);
        if (T != null)
        {
            System.Reflection.MethodInfo method = T.GetMethod("ShowNotification", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            if (method != null)
            {
                // A ShowNotification that takes parameters or returns a non-bool would throw here.
                object o = method.Invoke(null, new object[] { });
                bShow = (bool)o;
            }
        }
        
        if (NotificationObj != null) NotificationObj.SetActive(bShow);
    }

    private void OnClickCallback()
    {
        Single<UIHandler>.Instance.ShowPage(Data.RelatedPageName);
    }
}
