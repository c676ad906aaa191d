/*
 * Keeps a per-shop state table, built once from the shop-type table, and carries the requests
 * between the shop views and the server. Refreshable shops fill lazily: GetShopState returns the
 * cached state and, when it is uninitialised or past its refresh time, sends a list request whose
 * reply lands in OnShopDataResponse, which fills the state, sets its next refresh time and raises
 * the RefreshShop event. Shops 2 and 5 get their items from static tables in the constructor and
 * never fetch. A login event marks refreshable shops stale, and a per-shop flag, backed by refresh
 * times saved in PlayerPrefs, reports whether a scheduled refresh has passed since it was last
 * cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;

/// <summary>
/// 商店控制类(单例) <br/> 一切逻辑的处理从这里进行处理
/// </summary>
public class ShopController
{
    private static ShopController mInstance = null;
    /// <summary>
    /// Shop whose reply is awaited. OnShopDataResponse reads this single shared field to pick the
    /// state to fill, so each response callback sets it again right before calling that handler, in
    /// case another request overwrote it meanwhile.
    /// </summary>
    private int mRequestedShopId = 0;
    /// <summary>
    /// Static, so it outlives the instance; Release clears it together with the instance.
    /// </summary>
    private static Dictionary<int, ShopState> mShopStates = new Dictionary<int, ShopState>();
    private Action mAsyncDelegate = null;
    /// <summary>
    /// Per-shop new-refresh flag behind CheckFlag, created as false on first access and emptied on
    /// login.
    /// </summary>
    private Dictionary<int, bool> mNewRefreshMap = new Dictionary<int, bool>();
    public static ShopController Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ShopController();
            }
            return mInstance;
        }
    }
    /// <summary>
    /// False while an arena sync is pending; AsyncArenaInfo ignores calls until InfoResponsed sets
    /// it back.
    /// </summary>
    private bool mHasResponsed = true;
    private ShopController()
    {
        var shopTypeList = StaticDatar.G.m_marketType_list; //根据商店类型表初始化每个商店的状态
        for (int i = 0; i < shopTypeList.Count; i++)
        {
            var time = GetNextRefreshTime(shopTypeList[i]);
            ShopState state = new ShopState();
            state.ShopId = shopTypeList[i].id;
            state.RefreshTime = time;
            // Refreshes already used come from the user record's market table keyed by the shop id
            // as a string, 0 when the shop has no entry.
            state.RefreshTimes = GameInfo.UserInfo.record.market.ContainsKey(state.ShopId.ToString()) ? GameInfo.UserInfo.record.market[state.ShopId.ToString()] : 0;
            state.ExtendData = new IsShownField();
            // Only refTime[0] decides refreshability: a negative first hour marks a fixed-stock
            // shop, whose items are built below from static tables for shops 5 and 2.
            state.CanRefresh = shopTypeList[i].refTime[0] >= 0;

            if (!state.CanRefresh)
            {
                switch (state.ShopId)
                {
                    // Shop 5 lists every exchange entry whose shop field is 5, with no level
                    // limit.
                    case 5:
                        {
                            foreach (var item in StaticDatar.G.m_exchangeList_list)
                            {
                                if (state.ShopId != item.shop)
                                    continue;

                                ShopItemModel model = new ShopItemModel();
                                model.Count = item.item.a;
                                model.IsBought = false;
                                model.ItemId = item.item.i;
                                model.Price = item.cost.a;
                                model.ResourceId = item.cost.i;
                                model.ShopId = item.shop;
                                model.ShopPos = item.pos;
                                model.TransactionId = item.id;
                                model.Limit = 0;
                                state.ShopItemList.Add(model);
                            }
                            state.IsInit = true;
                            state.RefreshTime = DateTime.MaxValue;
                        }
                        break;

                    case 2:
                        {
                            foreach (var marketArena in StaticDatar.G.m_marketArena_list)
                            {
                                if (state.ShopId != marketArena.ShopId())
                                    continue;

                                // Arena ids are decoded by ShopId, TypeId and Pos: 21305 gives
                                // shop 2, type 1, position 3. Type 1 entries join the main item
                                // list; every other type goes to the extended arena list.
                                if (marketArena.TypeId() == 1)
                                {
                                    var model = new ShopItemModel();
                                    model.Count = marketArena.add[0].num;
                                    model.IsBought = false;
                                    model.ItemId = marketArena.add[0].id;
                                    model.Price = marketArena.sub[0].num;
                                    model.ResourceId = marketArena.sub[0].id;
                                    model.ShopId = marketArena.ShopId();
                                    model.ShopPos = marketArena.Pos();
                                    model.TransactionId = marketArena.id;
                                    model.Limit = marketArena.level;
                                    state.ShopItemList.Add(model);
                                }
                                else
                                {
                                    // The extended model is created on the first entry that is not
                                    // type 1, so ExtendData.Data stays null when the shop has
                                    // none.
                                    if (state.ExtendData.Data == null)
                                    {
                                        ArenaShopUnitModel extraModel = new ArenaShopUnitModel();
                                        extraModel.ShopId = state.ShopId;
                                        extraModel.ShopItemList = new List<ArenaShopItemModel>();
                                        state.ExtendData.Data = extraModel;
                                    }
                                    var list = (state.ExtendData.Data as ArenaShopUnitModel).ShopItemList;
                                    var model = new ArenaShopItemModel();
                                    model.Count = marketArena.add[0].num;
                                    model.IsBought = false;
                                    model.ItemId = marketArena.add[0].id;
                                    model.Price = marketArena.sub[0].num;
                                    model.ResourceId = marketArena.sub[0].id;
                                    model.ShopId = marketArena.ShopId();
                                    model.ShopPos = marketArena.Pos();
                                    model.TransactionId = marketArena.id;
                                    model.Limit = marketArena.level;
                                    list.Add(model);
                                }
                            }
                            // A MaxValue refresh time together with IsInit true keeps GetShopState
                            // from ever requesting this shop.
                            state.IsInit = true;
                            state.RefreshTime = DateTime.MaxValue;                       
                        }
                        break;

                    // Other fixed shops stay uninitialised, so GetShopState will fetch them from
                    // the server.
                    default:
                        break;
                }
            }
            // Add throws on a duplicate id; mShopStates is static, so Release must clear it before
            // another instance is built.
            mShopStates.Add(state.ShopId, state);
        }
        //注册事件
        Single<EventManager>.Instance.AddListener("Login", SetCachedDataInvalid);
    }

    /// <summary>
    /// 释放
    /// </summary>
    public static void Release()
    {
        // Clears the static states as well, so the next Instance access rebuilds them without a
        // duplicate-key failure.
        if (mInstance != null)
            Single<EventManager>.Instance.RemoveListener("Login", mInstance.SetCachedDataInvalid);
        mInstance = null;
        mShopStates.Clear();
    }

    /// <summary>
    /// 获取下一次重置时间
    /// </summary>
    /// <param name="shopTypeInfo">The shop type info.</param>
    private DateTime GetNextRefreshTime(JDmarketType shopTypeInfo)
    {
        var now = ServerTime.Now; //当前时间

        var minTime = DateTime.MaxValue;
        //求最小的下一次刷新时间
        for (int i = 0; i < shopTypeInfo.refTime.Count; i++)
        {
            // Negative hours are skipped.
            if (shopTypeInfo.refTime[i] < 0)
                continue;

            var refTime = now.Date.AddHours(shopTypeInfo.refTime[i]);
            // Each hour is placed on today's date and moved to tomorrow once passed, and the
            // earliest wins: with hours 9 and 21 at 14:00 the result is 21:00 today; at 22:00 it
            // is 9:00 tomorrow. With no usable hour it stays DateTime.MaxValue.
            var tmpTime = now > refTime ? refTime.AddHours(24f) : refTime;
            if (tmpTime < minTime)
            {
                minTime = tmpTime;
            }
        }
        return minTime;
    }

    /// <summary>
    /// 根据商店ID获取商店状态
    /// </summary>
    /// <returns>The shop state.</returns>
    /// <param name="shopId">Shop identifier.</param>
    public ShopState GetShopState(int shopId)
    {
        // Unknown ids get a fresh state that is not stored, so changes to it are lost.
        if (!mShopStates.ContainsKey(shopId))
            return new ShopState();

        var state = mShopStates[shopId];
        // The cached state is returned at once even when a fetch starts; the filled data arrives
        // later through OnShopDataResponse and the RefreshShop event.
        if (ServerTime.Now > state.RefreshTime || !state.IsInit)
        {
            //过刷新时间，请求数据
            RequestShopData(shopId);
        }
        return state;
    }

    #region Public Method

    /// <summary>
    /// 刷新商店需要的钻石
    /// </summary>
    /// <returns>The cost.</returns>
    /// <param name="shopId">Shop identifier.</param>
    public CostResource RefreshCost(int shopId)
    {
        CostResource result = new CostResource();
        ShopState state = GetShopState(shopId);
        // Cost rows are keyed by shop id times 1000 plus the next refresh number: shop 3 with 2
        // refreshes used looks up 3003; past the last row the shop's final row from MaxCost
        // applies.
        var key = shopId * 1000 + state.RefreshTimes + 1;
        if (!StaticDatar.G.m_marketRefresh_dic.ContainsKey(key))
        {
            var costInfo = MaxCost(shopId);
            return new CostResource { id = costInfo.item, num = costInfo.num };
        }
        else
        {
            var costInfo = StaticDatar.G.m_marketRefresh_dic[key];
            return new CostResource { id = costInfo.item, num = costInfo.num };
        }           
    }

    /// <summary>
    /// 获取商店模型
    /// </summary>
    /// <returns>The shop unit model.</returns>
    /// <param name="shopId">Shop identifier.</param>
    public ShopUnitInfo GetShopUnitInfo(int shopId)
    {
        var state = GetShopState(shopId);
        var key = shopId * 1000 + state.RefreshTimes + 1;
        // Same key and fallback as RefreshCost.
        JDmarketRefresh resourceInfo = !StaticDatar.G.m_marketRefresh_dic.ContainsKey(key) ? MaxCost(shopId) : StaticDatar.G.m_marketRefresh_dic[key];
        return new ShopUnitInfo
        {
            ShopState = state,
            CostInfo = new CostResource { id = resourceInfo.item, num = resourceInfo.num }
        };
    }
    private bool GetFlag(int shopId)
    {
        // Missing ids are added as false so the return can index directly.
        if (!mNewRefreshMap.ContainsKey(shopId))
        {
            mNewRefreshMap.Add(shopId, false);
        }
        return mNewRefreshMap[shopId];
    }

    private void SetFlag(int shopId, bool val)
    {
        if (!mNewRefreshMap.ContainsKey(shopId))
        {
            mNewRefreshMap.Add(shopId, val);
        }
        mNewRefreshMap[shopId] = val;
    }

    public void ClearFlag(int shopId)
    {
        if (!mNewRefreshMap.ContainsKey(shopId))
        {
            mNewRefreshMap.Add(shopId, false);
        }
        mNewRefreshMap[shopId] = false;
    }

    public bool CheckFlag(int shopId)
    {
        // Once server time passes the persisted refresh time, the next refresh time is stored and
        // the flag raised; it then stays true across calls until ClearFlag or a login resets it.
        if (ServerTime.Now > GetCachedRefreshTime(shopId))
        {
            UpdateCachedRefreshTime(shopId);
            SetFlag(shopId, true);
        }
        return GetFlag(shopId);
    }


    private void UpdateCachedRefreshTime(int shopId)
    {
        JDmarketType shopTypeInfo = StaticDatar.G.m_marketType_dic.ContainsKey(shopId) ? StaticDatar.G.m_marketType_dic[shopId] : null;
        if (shopTypeInfo != null)
        {
            var time = GetNextRefreshTime(shopTypeInfo);

            // Stored per user and shop as a timestamp string, so the time survives restarts.
            PlayerPrefs.SetString(GameInfo.UserInfo.UID + "ShopRefreshTime" + shopId, Single<ServerTime>.Instance.ConvertToTimestamp(time).ToString());
        }
    }

    private DateTime GetCachedRefreshTime(int shopId)
    {
        var key = GameInfo.UserInfo.UID + "ShopRefreshTime" + shopId;
        // "0" is the missing-key default, so a first call computes and stores a time before
        // reading it.
        if (PlayerPrefs.GetString(key, "0") == "0")
        {
            UpdateCachedRefreshTime(shopId);
        }
        var timeStr = PlayerPrefs.GetString(key, "0");
        double timestamp;
        if (double.TryParse(timeStr, out timestamp))
        {
            return Single<ServerTime>.Instance.ConvertFromTimestamp(timestamp);
        }
        // An unparsable value yields MinValue, so the next CheckFlag sees the time as passed and
        // rewrites it.
        return DateTime.MinValue;
    }

    /// <summary>
    /// 请求商店数据
    /// </summary>
    /// <param name="shopId">Shop identifier.</param>
    private void RequestShopData(int shopId)
    {
        // Both request parameters are strings: the session cookie under "$id" and the shop id
        // under "id".
        mRequestedShopId = shopId;
        NetworkArgument argu = new NetworkArgument();
        argu.AddParam("$id", (string)GameInfo.Cookie);
        argu.AddParam("id", shopId.ToString());
        // The callback restores mRequestedShopId before handing the reply to OnShopDataResponse.
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_SHOPLIST, argu, (id, netMsg) => { mRequestedShopId = shopId; OnShopDataResponse(id, netMsg); });
    }


    public void GetNewRefreshData(int shopId)
    {
        mRequestedShopId = shopId;
        NetworkArgument argu = new NetworkArgument();
        argu.AddParam("$id", (string)GameInfo.Cookie);
        argu.AddParam("id", shopId.ToString());

        //在请求的数据回调里计算本地刷新时间，和商店刷新时间作比较，如果修正时间小于商店刷新时间，轮询至到过了商店刷新时间。
        NetworkCallback cb = (id, netMsg) =>
        {
            var time = (netMsg as NetMsg).time;
            var local = mShopStates;
            // Polls until the server has actually refreshed: if the reply's server time is still
            // before the stored refresh time, it waits the gap plus one second and asks again (a
            // reply 30 s early waits 31 s); otherwise the reply is applied.
            if (Single<ServerTime>.Instance.ConvertFromTimestamp(time) < local[shopId].RefreshTime)
            {
                float wls = System.Convert.ToSingle((local[shopId].RefreshTime - Single<ServerTime>.Instance.ConvertFromTimestamp(time)).TotalSeconds);
                Single<TimerMgr>.Instance.Wait(wls+1, () => { GetNewRefreshData(shopId); });
            }
            else
            {
                mRequestedShopId = shopId;
                OnShopDataResponse(id, netMsg);
            }
        };
        
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_SHOPLIST, argu, cb);
    }

    /// <summary>
    /// 刷新商品
    /// </summary>
    /// <param name="shopId">Shop identifier.</param>
    public void RefreshShopData(int shopId)
    {
        mRequestedShopId = shopId;
        NetworkArgument argu = new NetworkArgument();
        argu.AddParam("$id", (string)GameInfo.Cookie);
        argu.AddParam("id", shopId.ToString());
        // This handler counts the refresh on the stored state and restores mRequestedShopId, so
        // the cost key in RefreshCost moves to the next row.
        NetworkCallback cb = (id, netMsg) =>
        {
            var shopState = Instance.GetShopState(shopId);
            shopState.RefreshTimes++;
            mRequestedShopId = shopId;
        };
        // Delegate += appends, so OnShopDataResponse runs after the counting lambda and loads the
        // new items.
        cb += Instance.OnShopDataResponse;
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_SHOP_REFRESH, argu, cb);
    }

    /// <summary>
    /// 玩家再次进入竞技场
    /// </summary>
    /// <param name="del">Del.</param>
    public void AsyncArenaInfo(Action del)
    {
        // A call made while a sync is pending is dropped, its callback included.
        if (!mHasResponsed)
            return;
        mAsyncDelegate = del;
        mHasResponsed = false;
        Single<ArenaState>.Instance.Async(InfoResponsed);
    }
    private void InfoResponsed()
    {
        mHasResponsed = true;
        if (mAsyncDelegate != null)
            mAsyncDelegate();
        mAsyncDelegate = null;
    }

    /// <summary>
    /// 获取当前我的竞技场排名
    /// </summary>
    /// <returns>The ran.</returns>
    public  JDarenaRank GetMyArenaRank()
    {
        var jyscore = ArenaState.GetDuanweiByScore(Single<ArenaState>.Instance.b11_score);
        var tdscore = ArenaState.GetDuanweiByScore(Single<ArenaState>.Instance.b33_score);
        // Returns whichever of the two score-derived ranks has the lower id.
        return jyscore.id < tdscore.id ? jyscore : tdscore;
    }

    /// <summary>
    /// 是否能够刷新
    /// </summary>
    public  bool CanRefresh(int shopId)
    {
        var maxCost = MaxCost(shopId);
        var state = ShopController.Instance.GetShopState(shopId);
        // Compares refreshes used with refnum of the shop's last cost row from MaxCost.
        return state.RefreshTimes < maxCost.refnum;
    }
    #endregion


    #region Notify Method

    /// <summary>
    /// 从服务器拿到商店数据
    /// </summary>
    /// <param name="id">Identifier.</param>
    /// <param name="msg">Message.</param>
    public void OnShopDataResponse(uint id, object msg)
    {
        TwoDimIntMsg shopData = msg as TwoDimIntMsg;
        // Replies for shops not in the table are ignored.
        if (!mShopStates.ContainsKey(mRequestedShopId))
            return;
        // Items are rebuilt into the stored list by ConvertToListWithIndex, each row passed
        // through ShopModelConverter with its index.
        shopData.data.ConvertToListWithIndex(ref mShopStates[mRequestedShopId].ShopItemList, ShopModelConverter);
        mShopStates[mRequestedShopId].IsInit = true;
        mShopStates[mRequestedShopId].RefreshTime = GetNextRefreshTime(StaticDatar.G.m_marketType_dic.GetElement(mRequestedShopId));
        GameInfo.SyncUserDataAndGetResult(shopData.cache, false, false, true);

        // Listeners such as the shop page redraw on this event, receiving the shop id.
        Single<EventManager>.Instance.SendEvent("RefreshShop", mRequestedShopId);
    }

    #endregion


    #region Private Method

    /// <summary>
    /// 从服务器刷新数据转换成model数据
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="target">Target.</param>
    /// <param name="index">Index.</param>
    private void ShopModelConverter(List<int> data, ShopItemModel target, int index)
    {
        // Each server row is item, count, currency, base price, bought flag and an optional
        // discount in tenths. ShopItemId joins the whole row with commas; row 101,5,2,100,0,8
        // gives price floor(100 × 0.8) = 80, while a missing or zero discount keeps 100.
        target.ShopItemId = string.Empty;
        for (int i = 0; i < data.Count; i++)
        {
            target.ShopItemId += data[i].ToString();
            if (i != data.Count - 1)
            {
                target.ShopItemId += ",";
            }
        }
        target.ShopId = mRequestedShopId;
        target.ShopPos = index;
        target.ItemId = data[0];
        target.Count = data[1];
        target.ResourceId = data[2];
        target.IsBought = data[4] == 1;
        if ((data.Count > 5) && data[5] > 0)
        {
            target.Discount = data[5];
        }
        else
        {
            target.Discount = 0;
        }
        target.Limit = 0;
        target.Price = Mathf.FloorToInt(data[3] * (target.Discount > 0 ? target.Discount * .1f : 1f));
    }

    /// <summary>
    /// 最大的刷新花费
    /// </summary>
    /// <param name="shopId">商店id</param>
    /// <returns>最大刷新花费</returns>
    public JDmarketRefresh MaxCost(int shopId)
    {
        var costInfo = new JDmarketRefresh();
        // Assumes rows of one shop are consecutive and takes the last row of that run: an entry
        // matches when its type is the shop and the next row's type differs; the final row, having
        // no successor, is checked after the loop. With no row for the shop a new empty
        // JDmarketRefresh comes back.
        for (int i = 0; i < StaticDatar.G.m_marketRefresh_list.Count - 1; i++)
        {
            if (StaticDatar.G.m_marketRefresh_list[i].type == shopId && StaticDatar.G.m_marketRefresh_list[i + 1].type != shopId)
            {
                costInfo = StaticDatar.G.m_marketRefresh_list[i];
            }
        }
        var lastCostInfo = StaticDatar.G.m_marketRefresh_list[StaticDatar.G.m_marketRefresh_list.Count - 1];
        if (lastCostInfo.type == shopId)
        {
            costInfo = lastCostInfo;
        }
        return costInfo;
    }

    /// <summary>
    /// 设置数据（「指数据」的层面）为无效，下次请求不缓存，重新拿服务器数据
    /// </summary>
    private void SetCachedDataInvalid()
    {
        foreach (var item in mShopStates.Values)
        {
            // Only refreshable shops are marked for refetch; the fixed shops built in the
            // constructor keep their data.
            if (item.CanRefresh)
            {
                //设置初始化false，则会重新向服务器进行请求
                item.IsInit = false;
            }
        }
        mNewRefreshMap.Clear();
    }

    /// <summary>
    /// Removes the login listener when the instance is collected.
    /// </summary>
    ~ShopController()
    {
        Single<EventManager>.Instance.RemoveListener("Login", SetCachedDataInvalid);
    }
    #endregion
}
