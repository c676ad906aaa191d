/*
 * Full-screen shop view whose page argument names the shop to show. RefreshView parses that id,
 * sets the background and camera for the shop type, works out whether the left and right arrows
 * can cycle shops, then draws through RefreshShop, which takes data and costs from ShopController
 * and feeds ShopUnit. Refresh clicks pass a confirm dialog to ShopController.RefreshShopData,
 * whose reply returns as the RefreshShop event; shops listed in ShopHelper.ExtendShopMap instead
 * open an extra panel, created lazily and kept per shop id.
 */
using System.Linq;
using System;
using UnityEngine;
using System.Collections.Generic;
using GameCore;

/// <summary>
/// 商店页面
/// </summary>
public class ShopPage : View 
{
    private ShopUnit mShopUnit;

    /// <summary>
    /// Filled by InitComponents in Awake, found by child name.
    /// </summary>
    [UIComponent("LeftSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UIButton mLeftBtn;

    [UIComponent("RightSprite", UIComponentAttribute.E_KeyType.Name, true)]
    private UIButton mRightBtn;

    private TopBar mTopBar;
    private static CallBack anu;

    /// <summary>
    /// 扩展页面池
    /// </summary>
    private Dictionary<int, UIPoolListNode> mExtendShops = new Dictionary<int, UIPoolListNode>();

    private ShopUnitModel mShopUnitModel = new ShopUnitModel();
    private ShopUnitInfo mShopUnitInfo = new ShopUnitInfo();

    private int mLastShopId = 0; //  上一个商店的id
    private int mShopId = 0; // 当前商店的id
    private CostResource mRefreshCost; // 刷新条件（可能为空，表示不能刷新，另外过滤了几个特殊的商家）
    private int mShopCount = 0; // 相对应的大类里包含的小类个数
    private int mShopIndex = -1; // 当前大类下的排序
    /// <summary>
    /// Shop ids left out of the shop count and skipped by arrow navigation.
    /// </summary>
    private List<int> mShopFilte = new List<int>() {
        4,
        6,
        8
    };

    public ShopPage() { }
	
    public override bool FullScreen
    {
        get
        {
            return true;
        }
    }
    
    private void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
       
        Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), this.transform, 1, Components);
      
        mShopUnit = Single<UIHandler>.Instance.CreateUnit("ShopUnit", typeof(ShopUnit), transform, 0, Components) as ShopUnit;

        // TopBar arrives through a callback, which stores it and fills its currencies at once.
        Single<UIHandler>.Instance.AddControl("ShopPage", "TopBar", 4, (go) =>
        {
            mTopBar = go.GetComponent<TopBar>();
            UpdateCostResources();
        });
        EventDelegate.Set(mLeftBtn.onClick, OnPrevious);
        EventDelegate.Set(mRightBtn.onClick, OnNext);
        // Removed again in OnDestroy.
        Single<EventManager>.Instance.AddListener<int>("RefreshShop", RefreshShop);
    }
    public void OnEnable()
    {
        MainCamera.GetSingle().OpenBlur(1, 1, 2);
    }
    /// <summary>
    /// 刷新View
    /// </summary>
    public override void RefreshView()
    {
        base.RefreshView();
        // Only the part before the first '&' is used; a non-number leaves mShopId at 0, as
        // TryParse resets its output on failure.
        string[] strs = arg.Split('&');
        if (strs.Length >= 1)
            int.TryParse(strs[0], out mShopId);
        switch ((ShopType)mShopId)
        {
            case ShopType.GongHui:
                {
                    GameInfo.LoadClub(true, () =>{
                        World.GetSingle().SetMainCity(true);
                        MainCamera.GetSingle().SetInfo(null, CameraMode.ClUB_MALL, null, false, 0.5f);
                    });
                }
                break;
            case ShopType.OfflinePvp:
                {
                    World.GetSingle().SetMainCity(false);
                    MonoSingle<BGSetting>.Instance.SetBG("zsd_bg", true, false);
                }
                break;
            case ShopType.ZhanChang:
                {
                   
                    World.GetSingle().SetMainCity(false);
                    MonoSingle<BGSetting>.Instance.SetBG("zc_bg", false, true);
                }
                break;
            case ShopType.Arena:
                {
                    World.GetSingle().SetMainCity(false);
                    MonoSingle<BGSetting>.Instance.SetBG("jjcbg", true, true);
                }
                break;
            default:
                World.GetSingle().SetMainCity(true);
                MonoSingle<BGSetting>.Instance.HideBG();
                MainCamera.GetSingle().SetInfo(null, CameraMode.BLACK_MALL, null, false, 1f);
                break;
        }

       

        mShopCount = 0;
        mShopIndex = -1;
        // mShopIndex records the current shop's position in the type list, -1 if absent, for
        // OnNext and OnPrevious.
        for (int i = 0; i < StaticDatar.G.m_marketType_list.Count; i ++)
        {
            var item = StaticDatar.G.m_marketType_list[i];
            if (item.id == mShopId)
            {
                mShopIndex = i;
            }
            // Counts level-unlocked, unfiltered shops; when the current shop is itself filtered
            // the count is pinned at 1, so the arrows below stay hidden.
            if (GameInfo.CheckResourceWithoutDialog(CostResourceType.Level, item.ulv) && !mShopFilte.Contains(item.id))
            {

                if (!mShopFilte.Contains(mShopId))
                {
                    mShopCount++;
                }
                else
                {
                    mShopCount = 1;
                }
            }
        }

        mLeftBtn.gameObject.SetActive(mShopCount > 1);
        mRightBtn.gameObject.SetActive(mShopCount > 1);

        RefreshShop(mShopId);

        // Set after drawing so RefreshShop can compare against the previous id and reset the unit
        // on a switch; ClearFlag then drops the new-refresh notice for this shop.
        mLastShopId = mShopId;
        ShopController.Instance.ClearFlag(mShopId);     
    }
    private void OnDisable()
    {
        MainCamera.GetSingle().CloseBlur();
        MonoSingle<BGSetting>.Instance.HideBG();
    }

    /// <summary>
    /// 刷新商店界面
    /// </summary>
    private void RefreshShop(int shopType)
    {
        // Must run first: it reloads mShopUnitInfo for mShopId, which the following lines read,
        // and may start a server fetch.
        UpdateCostResources();
        mShopUnitModel.ShopId = shopType;
        mShopUnitModel.Title = StaticDatar.G.m_marketType_dic[shopType].name;
        mShopUnitModel.ModelId = StaticDatar.G.m_marketType_dic[shopType].modelId;
        mShopUnitModel.PosUnitName = StaticDatar.G.m_marketType_dic[shopType].posPrefab;
        mShopUnitModel.RefreshTime = mShopUnitInfo.ShopState.RefreshTime;
        mShopUnitModel.ShopItemList = mShopUnitInfo.ShopState.ShopItemList;
        mShopUnitModel.CanRefresh = mShopUnitInfo.ShopState.CanRefresh;
        mShopUnitModel.ExtendData = mShopUnitInfo.ShopState.ExtendData;
        mShopUnitModel.RefreshCallback = new EventDelegate(OnRefresh);

        mShopUnit.Initialize(mShopUnitModel, mShopId != mLastShopId); // 如果是切换的话，应该先重置


        //隐藏上个展开的商店
        for (int i = 0; i < mExtendShops.Count; i++)
        {
            var node = mExtendShops.ElementAt(i);
            if (node.Value != null)
            {
                // Only the current shop's extended panel may stay visible, and only while its
                // ExtendData.IsShown is set.
                if (mShopId == node.Key)
                {
                    node.Value.gameObject.SetActive(mShopUnitModel.ExtendData != null ? mShopUnitModel.ExtendData.IsShown : false);
                }
                else
                {
                    node.Value.gameObject.SetActive(false);
                }
            }
        }
        if (mShopUnitModel.ExtendData != null ? mShopUnitModel.ExtendData.IsShown : false)
        {
            if (!mExtendShops.ContainsKey(mShopId))
            {
                // Type.GetType resolves the panel class from the name stored in ExtendShopMap.
                var node = Single<UIHandler>.Instance.CreateUnit(ShopHelper.ExtendShopMap[mShopId], Type.GetType(ShopHelper.ExtendShopMap[mShopId]), transform, Depth + 3, Components) as UIPoolListNode;
                mExtendShops.Add(mShopId, node);
            }
            mExtendShops[mShopId].Initialize(mShopUnitModel.ExtendData);
        }
    }

    /// <summary>
    /// 刷新按钮点击后
    /// </summary>
    private void OnRefresh()
    {

        // Shops without an extended panel refresh their stock; the refresh count limit is checked
        // before the cost dialog opens.
        if (!ShopHelper.ExtendShopMap.ContainsKey(mShopId))
        {
            if (ShopController.Instance.CanRefresh(mShopId))
            {
                mRefreshCost = ShopController.Instance.RefreshCost(mShopId);
                int count = mRefreshCost.num;
                int type = mRefreshCost.id;
                string str1 = Localization.Get("ShopRefreshDialogMsg1");
                string str2 = Localization.Get("ShopRefreshDialogMsg2");
                // The dialog text is '&'-joined: the text for key 4181, currency id, amount, then
                // the second localized message.
                string str3 = string.Format("{3}&{0}&{1}&{2}", type, count, str2, Localization.Get(4181));
                Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, str3, (btnMsg) =>
                {
                    if (btnMsg == "confirm")
                    {
                        // Only the "confirm" button proceeds to the resource check and request.
                        OnConfirm();
                    }
                }, string.Empty);
            }
            else
            {
                Single<UIHandler>.Instance.ShowPopView(Localization.Get("RefreshTimesReachTop"));
            }

        }
        else
        {
            // For extended shops the refresh button opens the extra panel instead, marking it
            // shown so later redraws keep it visible, three depth levels above the page.
            if (!mExtendShops.ContainsKey(mShopId))
            {
                var node = Single<UIHandler>.Instance.CreateUnit(ShopHelper.ExtendShopMap[mShopId], Type.GetType(ShopHelper.ExtendShopMap[mShopId]), transform, Depth + 3, Components) as UIPoolListNode;
                mExtendShops.Add(mShopId, node);
            }
            mShopUnitModel.ExtendData.IsShown = true;
            mExtendShops[mShopId].gameObject.SetActive(mShopUnitModel.ExtendData.IsShown);
            mExtendShops[mShopId].Initialize(mShopUnitModel.ExtendData);
            mExtendShops[mShopId].SetDepth(Depth + 3);
        }
    }

    /// <summary>
    /// 刷新按钮点击后，并且点击确认后
    /// </summary>
    private void OnConfirm()
    {
        // 判断资源是否足够
        if (GameInfo.CheckResource(mRefreshCost.id, mRefreshCost.num))
            ShopController.Instance.RefreshShopData(mShopId);
    }
    private void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<int>("RefreshShop", RefreshShop);
    }

    /// <summary>
    /// 更新货币信息（和数据同步）
    /// </summary>
    private void UpdateCostResources()
    {
        // GetShopUnitInfo may trigger a fetch; the cached state is used meanwhile.
        mShopUnitInfo = ShopController.Instance.GetShopUnitInfo(mShopId);
        List<int> types = new List<int>();
        // Top bar currencies: the refresh currency first when the shop is refreshable, then each
        // distinct item currency in list order.
        if (mShopUnitInfo.ShopState.CanRefresh)
        {
            types.Add(mShopUnitInfo.CostInfo.id);
        }
        for (int i = 0; i < mShopUnitInfo.ShopState.ShopItemList.Count; i++)
        {
            if (!types.Contains(mShopUnitInfo.ShopState.ShopItemList[i].ResourceId))
            {
                types.Add(mShopUnitInfo.ShopState.ShopItemList[i].ResourceId);
            }
        }
        mTopBar.SetResourceType(types.ToArray());
        mTopBar.RefreshView();
    }

    #region UI响应方法

    private void OnNext()
    {
        var info = StaticDatar.G.m_marketType_list[mShopIndex];
        do
        {
            // Steps forward with wrap-around until a shop passes the page check and is not
            // filtered.
            mShopIndex = mShopIndex + 1;
            mShopIndex = mShopIndex % StaticDatar.G.m_marketType_list.Count;
            info = StaticDatar.G.m_marketType_list[mShopIndex];
        } while (!Single<UIHandler>.Instance.IsPageCheckIn("ShopPage&" + info.id) || mShopFilte.Contains(info.id));
        PageInfo page = Single<UIHandler>.Instance.GetPageInfo("ShopPage");
        // Points the page argument at the new shop so RefreshView, called next, loads it as if
        // opened directly.
        page.arg = info.id.ToString();
        RefreshView();

    }

    private void OnPrevious()
    {
        var info = StaticDatar.G.m_marketType_list[mShopIndex];
        do
        {
            // Stepping back from 0 wraps to the last index (0 with 8 types gives 7); the modulo
            // then leaves the value unchanged.
            mShopIndex = mShopIndex - 1 < 0 ? mShopIndex + StaticDatar.G.m_marketType_list.Count - 1 : mShopIndex - 1;
            mShopIndex = mShopIndex % StaticDatar.G.m_marketType_list.Count;
            info = StaticDatar.G.m_marketType_list[mShopIndex];
        } while (!Single<UIHandler>.Instance.IsPageCheckIn("ShopPage&" + info.id) || mShopFilte.Contains(info.id));
        PageInfo page = Single<UIHandler>.Instance.GetPageInfo("ShopPage");
        page.arg = info.id.ToString();
        RefreshView();
    }

    #endregion
}
