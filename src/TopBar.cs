/*
 * Builds the top resource bar: TopBar keeps a list of resource models and, on RefreshView, fills a
 * pool of TopBarResourceItem views cloned from one template, then lays them out with a UITable.
 * Each item loads its icon, shows its count against a clamped background, and either raises
 * ADD_RESOURCE_EVENT, which TopBar turns into a purchase page, or opens an item-info page. When a
 * count's key is in the user-info cache, the item pulses its label and swaps the value mid-pulse;
 * Power also schedules a refresh at the next restore tick.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using GameCore;
using ResourceLoad;
using UnityEngine;

public class TopBar : View
{
    [UIComponent("Resource", UIComponentAttribute.E_KeyType.Name)]
    private TopBarResourceItem mResourceItem;
    [UIComponent("Offset", UIComponentAttribute.E_KeyType.Name)]
    private UITable mTable;
    [UIComponent("FadeOutAnim", UIComponentAttribute.E_KeyType.Name)]
    private UIAnimController mFadeOutAnim;
    [UIComponent("FadeInAnim", UIComponentAttribute.E_KeyType.Name)]
    private UIAnimController mFadeInAnim;

    /// <summary>
    /// RefreshView switches to this list whenever the TopBar control info exists with no callback,
    /// which overrides any list set through SetResourceType.
    /// </summary>
    private List<TopBarResourceItemModel> mDefalutResourceItemModelList = new List<TopBarResourceItemModel>
    {
        new TopBarResourceItemModel(ResourceItemId.Store),
        new TopBarResourceItemModel(ResourceItemId.Golds)
    };

    private List<TopBarResourceItemModel> mResourceItemModelList = new List<TopBarResourceItemModel>();
    private List<TopBarResourceItem> mResourceItemViewList = new List<TopBarResourceItem>();

    private void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        mResourceItemViewList.Add(mResourceItem);
        // Both listeners are removed in OnDestroy; ADD_RESOURCE_EVENT is sent by
        // TopBarResourceItem.OnAdd with the item's resource id.
        Single<EventManager>.Instance.AddListener<int>("ADD_RESOURCE_EVENT", AddClick);
        Single<EventManager>.Instance.AddListener("UserInfoChanged", RefreshView);
    }

    private void AddClick(int id)
    {
        switch (id)
        {
            case ResourceItemId.Power:
                Single<UIHandler>.Instance.ShowPage("BuyEnergyPage");
                break;
            case ResourceItemId.Store:
                Single<TimerMgr>.Instance.Wait(0f, () =>
                {
                    Single<UIHandler>.Instance.ShowPage("ChargePage");
                });
                break;
            case ResourceItemId.Golds:
                Single<UIHandler>.Instance.ShowPage("BuyGoldPage");
                break;
        }
    }

    public override void RefreshView()
    {
        base.RefreshView();
        GameCore.ControlInfo controlInfo = Single<UIHandler>.Instance.GetControlInfo("TopBar");
        if (controlInfo != null)
        {
            if (controlInfo.callBack == null)
            {
                mResourceItemModelList = mDefalutResourceItemModelList;
            }
        }
        // Grows the view pool on demand: each model index past the pool's end gets a clone of the
        // template under the same parent.
        for (int i = 0; i < mResourceItemModelList.Count; i++)
        {
            if (i >= mResourceItemViewList.Count)
            {
                mResourceItemViewList.Add(
                    Single<UIHandler>.Instance.Instantiate(mResourceItem.gameObject, mResourceItem.transform.parent)
                        .GetComponent<TopBarResourceItem>());
            }
            // Names count down, so with three models the views become Resource3, Resource2,
            // Resource1.
            mResourceItemViewList[i].gameObject.name = "Resource" + (mResourceItemModelList.Count - i);
            mResourceItemViewList[i].Initialize(mResourceItemModelList[i]);
            // Restarts each view's enable cycle after Initialize; for a view that was active this
            // runs TopBarResourceItem.OnDisable, which drops its cache key.
            mResourceItemViewList[i].gameObject.SetActive(false);
            mResourceItemViewList[i].gameObject.SetActive(true);
        }
        for (int i = mResourceItemViewList.Count - 1; i >= mResourceItemModelList.Count; i--)
        {
            mResourceItemViewList[i].gameObject.SetActive(false);
        }
        mTable.Reposition();
    }

    /// <summary>
    /// Only replaces the model list; views change on the next RefreshView unless it falls back to
    /// the defaults, and an empty argument list leaves the bar with no visible items.
    /// </summary>
    public void SetResourceType(params int[] resourceIds)
    {
        List<TopBarResourceItemModel> resourceItemModelList = new List<TopBarResourceItemModel>();
        for (int i = 0; i < resourceIds.Length; i++)
        {
            resourceItemModelList.Add(new TopBarResourceItemModel(resourceIds[i]));
        }
        mResourceItemModelList = resourceItemModelList;
    }

    private void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener("UserInfoChanged", RefreshView);
        Single<EventManager>.Instance.RemoveListener<int>("ADD_RESOURCE_EVENT", AddClick);
    }
}

public class TopBarResourceItemModel
{
    public int ResourceId;

    public TopBarResourceItemModel(int resourceId)
    {
        ResourceId = resourceId;
    }

    /// <summary>
    /// Only Power counts as restorable; SetValue shows it as current/max and schedules SyncData.
    /// </summary>
    public bool IsRestorable
    {
        get { return ResourceId == ResourceItemId.Power; }
    }

    public bool CanBuy
    {
        get
        {
            return ResourceId == ResourceItemId.Power || ResourceId == ResourceItemId.Golds ||
                   ResourceId == ResourceItemId.Store;
        }
    }

    public bool DropResource
    {
        get { return ResourceId == ResourceItemId.XpInfo; }
    }
}

public class TopBarResourceItem : UIPoolListNode
{
    [UIComponent("CountLabel", UIComponentAttribute.E_KeyType.Name)] private UILabel mCountLabel;
    [UIComponent("ResourceTexture", UIComponentAttribute.E_KeyType.Name)] private UITexture mResourceTexture;
    [UIComponent("AddButton", UIComponentAttribute.E_KeyType.Name)] private UIButton mAddButton;
    [UIComponent("PopMsg", UIComponentAttribute.E_KeyType.Name)] private PopMsg popMsgNode;
    [UIComponent("BgSprite", UIComponentAttribute.E_KeyType.Name)] private UISprite mBgSprite;



    List<PopMsg> popList = new List<PopMsg>();

    private Transform mTransform;
    public int MaxBgWidth = 202;
    public int MinBgWidth = 168;
    public int Margin = 92;
    public int MaxCoutLength = 112;

    public TopBarResourceItemModel Data
    {
        get { return m_data as TopBarResourceItemModel; }
    }

    public void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
        mTransform = mCountLabel.transform;
        popMsgNode.Go.SetActive(false);
    }

    public override void Refresh()
    {
        base.Refresh();
        // The icon arrives through a callback; the null check covers the item having been
        // destroyed before it runs.
        Single<TextureHandler>.Instance.LoadIconByPicID(Data.ResourceId, delegate(Texture2D texture)
        {
            if (mResourceTexture == null)
            {
                return;
            }
            mResourceTexture.mainTexture = texture;
        });
        mAddButton.gameObject.SetActive(Data.CanBuy || Data.DropResource);
        UpdateLabel();
        mAddButton.onClick.Clear();
        if (Data.CanBuy)
        {
            EventDelegate.Set(mAddButton.onClick, OnAdd);
        }
        else
        {
            EventDelegate.Set(mAddButton.onClick, OnResource);
        }
    }

    private void OnAdd()
    {
        Single<EventManager>.Instance.SendEvent("ADD_RESOURCE_EVENT", Data.ResourceId);
    }

    private void OnResource()
    {
        // Builds an '&'-separated page command: page name, resource id, 0, item type, an empty
        // field, the button type, two empty fields and a final flag.
        string cmd = string.Format("ItemInfoPage&{0}&{1}&{2}&{3}&{4}&&&{5}", Data.ResourceId, 0, ItemType.Item,
            string.Empty, ItemInfoShowBtnType.showBtnSources.ToString(), "showSources");
        Single<UIHandler>.Instance.ShowPage(cmd);
    }

    /// <summary>
    /// Pulse timer: negative means idle, 0 to 0.5 grows the label, 0.5 to 1 shrinks it back; it
    /// advances at 2 per second, so a pulse lasts half a second.
    /// </summary>
    float t = -1;
    private void UpdateLabel()
    {
        if (mCountLabel == null)
        {
            return;
        }
        string key = UserData.UserInfoMap.GetKey(Data.ResourceId);
        // A cached entry for this resource marks a changed value: start the pulse, and Update
        // writes the new value at its peak; otherwise write it now.
        if (!string.IsNullOrEmpty(key) && GameInfo.UserInfo.CachedUserInfoDic.ContainsKey(key))
        {
            t = 0;
        }
        else
        {
            t = -1;
            SetValue(GameInfo.UserInfo.GetInfoCount(Data.ResourceId));
        }
    }

    void OnDisable()
    {
        // With the key removed, a later UpdateLabel finds no cached entry and sets the value
        // without a pulse.
        string key = UserData.UserInfoMap.GetKey(Data.ResourceId);
        if (!string.IsNullOrEmpty(key))
        {
            GameInfo.UserInfo.CachedUserInfoDic.Remove(key);
        }
    }

    private void SetValue(long val)
    {
        mCountLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        mTransform.localScale = Vector3.one;
        if (!Data.IsRestorable)
        {
            mCountLabel.text = val.ToString("N0");
        }
        else
        {
            switch (Data.ResourceId)
            {
                case ResourceItemId.Power:
                    mCountLabel.text = GameInfo.Power + "/" + GameInfo.PowerMax;
                    SyncData();
                    break;
            }
        }

        // Background width is the label width plus Margin, clamped to Min..Max: width 50 gives
        // 168, 100 gives 192, 120 gives 202.
        if (mCountLabel.width + Margin < MinBgWidth)
        {
            mBgSprite.width = MinBgWidth;
        }
        else if (mCountLabel.width + Margin > MaxBgWidth)
        {
            mBgSprite.width = MaxBgWidth;
        }
        else
        {
            mBgSprite.width = mCountLabel.width + Margin;
        }
        // Labels at or past MaxCoutLength are pinned to that width and shrink their text to fit.
        if (mCountLabel.width >= MaxCoutLength)
        {
            mCountLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            mCountLabel.width = MaxCoutLength;
        }
        else
        {
            mCountLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        }
        mResourceTexture.UpdateAnchors();
    }

    private int mSyncVersion;

    private void SyncData()
    {
        int version = ++mSyncVersion;
        DateTime time = Single<ServerTime>.Instance.ConvertFromTimestamp(GameInfo.UserInfo.PowerResource.ValueTime);
        DateTime now = ServerTime.Now;
        int delta = Mathf.FloorToInt((float) (now - time).TotalSeconds);
        // Seconds until the next restore tick: with a 300-second restore time and 650 seconds
        // since the stored time, 650 % 300 = 50, so 250 seconds, waited as 251; mSyncVersion makes
        // only the latest timer refresh.
        int sec = Single<GameInfo>.Instance.PowerRestoreTime - delta%Single<GameInfo>.Instance.PowerRestoreTime;
        Single<TimerMgr>.Instance.Wait(sec + 1, delegate
        {
            // this == null uses Unity's destroyed-object check, so a timer outliving the item does
            // nothing.
            if (this == null || version != mSyncVersion)
            {
                return;
            }
            Refresh();
        });
    }

    private void Update()
    {
        if (t < 0)
        {
            return;
        }
        // Rising half: scale goes from 1 to 1.4 as sin(πt) climbs; at t = 0.25 sin is about 0.707
        // and scale about 1.28.
        if (t >= 0 && t < 0.5f)
        {
            t += 2f * Time.deltaTime;
            if (t >= 0.5f)
            {
                // The new value is written at the peak, then scale is set to 1.4 because SetValue
                // reset it to one.
                SetValue(GameInfo.UserInfo.GetInfoCount(Data.ResourceId));
                mTransform.localScale = Vector3.one * 1.4f;
            }
            else
            {
                mTransform.localScale = Vector3.one * Mathf.Lerp(1f, 1.4f, Mathf.Sin(Mathf.PI * t));
            }
            return;
        }
        if (t >= 0.5f && t < 1f)
        {
            t += 2 * Time.deltaTime;
            mTransform.localScale = Vector3.one*Mathf.Lerp(1f, 1.4f, Mathf.Sin(Mathf.PI*t));
            return;
        }
        // Pulse done: restore the scale, reapply the width cap, go idle and drop the cache key so
        // the same change is not pulsed again.
        mTransform.localScale = Vector3.one;
        if (mCountLabel.width >= MaxCoutLength)
        {
            mCountLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
            mCountLabel.width = MaxCoutLength;
        }
        else
        {
            mCountLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
        }
        t = -1;
        string key = UserData.UserInfoMap.GetKey(Data.ResourceId);
        if (!string.IsNullOrEmpty(key))
        {
            GameInfo.UserInfo.CachedUserInfoDic.Remove(key);
        }
    }
}

public class ResourceItemId
{
    public const int Power = 10004;
    public const int Golds = 10002;
    public const int Store = 10001;
    public const int XpInfo  = 20004;
}
