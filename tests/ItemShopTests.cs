// Items, shops and charging against the server stand-in, with the seeded veteran checked in: the
// bag's item page uses and sells, the black market lists, sells and refreshes its goods, a charge
// stays unpaid, the limited gift marks its charge unit, ten gold buys sell what is left of the day's
// cap; and the refusals when the role lacks what an action takes.
using System.Diagnostics;
using System.Linq;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test in the class shares one server fixture, so role state carries between tests in any
/// order; most tests read their counts first and assert differences. The constructor runs before
/// each test, pointing both URLs at the fixture, clearing the handler, giving a new UIHandler and
/// checking the veteran in again.
/// </summary>
public class ItemShopTests : IClassFixture<ServerStandIn>
{
    public ItemShopTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
        NetworkHandler.Instance.Clear();
        Single<UIHandler>.Instance = new UIHandler();
        CheckIn();
    }

    /// <summary>
    /// Pairs alternate names and values, so an odd count throws on the last name. Frames run until
    /// either callback fires or ten seconds pass; the assert checks the expected side answered,
    /// printing both, and that side is returned for the caller to cast.
    /// </summary>
    static object Send(uint id, bool expectError, params string[] pairs)
    {
        var args = new NetworkArgument();
        for (int i = 0; i < pairs.Length; i += 2) args.AddParam(pairs[i], pairs[i + 1]);
        object reply = null, error = null;
        NetworkHandler.Instance.Request(id, args, (msgId, msg) => reply = msg, (msgId, err) => error = err);
        Run(() => reply != null || error != null);
        Assert.True(expectError ? error != null : reply != null, "reply " + reply + " error " + (error as NetMsg)?.msg);
        return expectError ? error : reply;
    }

    /// <summary>
    /// Polls between frames of 0.05 seconds of game time and stops after ten seconds of wall-clock
    /// time without failing; the caller's asserts report a timeout.
    /// </summary>
    static void Run(System.Func<bool> until)
    {
        var clock = Stopwatch.StartNew();
        while (!until() && clock.Elapsed.TotalSeconds < 10) EngineHost.RunFrame(0.05f);
    }

    static void Click(GameObject go)
    {
        UICamera.Notify(go, "OnPress", true);
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
    }

    static void CheckIn()
    {
        // Walks up from the test binaries to a folder holding stubs/Server; if none exists,
        // GetDirectoryName ends at null and Path.Combine throws.
        string dir = System.AppContext.BaseDirectory;
        while (!System.IO.Directory.Exists(System.IO.Path.Combine(dir, "stubs", "Server"))) dir = System.IO.Path.GetDirectoryName(dir);
        // Static tables are released and loaded again from StaticData_us_1 under
        // stubs/Server/data, so client lookups such as m_vip_dic read those rows.
        StaticDatar.Release();
        StaticDatar.G.Init(System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "stubs", "Server", "data", "StaticData_us_1")));
        // Login, then the role list for server 1, then check-in with the login's uid, oid and
        // token, in the order the login takes.
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, false, "username", "veteran", "password", "vet1234");
        var roles = (ServerListMsg)Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, false, "sid", "1", "oid", token.data.oid);
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, false, "uid", token.data.login.uid, "oid", token.data.oid, "token", token.data.token);
        // A new UserData is filled from the check-in and UID and Cookie are taken from it; every
        // later request sends Cookie as $id.
        GameInfo.UserInfo = new UserData();
        GameInfo.UserInfo.Update(checkin);
        GameInfo.UID = GameInfo.UserInfo.UID;
        GameInfo.Cookie = GameInfo.UserInfo.Cookie;
    }

    [Fact]
    public void TheItemPageUsesAndSellsItsItem()
    {
        long gold = GameInfo.GetCount(10002), potions = GameInfo.GetCount(2301), packs = GameInfo.GetCount(2302);
        // Arguments follow the page name after &: the item id, its held count, an empty slot, then
        // canOperate.
        Single<UIHandler>.Instance.ShowPage("ItemInfoPage&2302&" + packs + "&&canOperate");
        GameObject page = Single<UIHandler>.Instance.GetPage("ItemInfoPage");
        Click(page.transform.Find("ItemOffset/ButtonLayout2/BtnGrid/LowerButton").gameObject);
        SellPage use = Single<UIHandler>.Instance.GetPage("SellPage").GetComponent<SellPage>();
        Assert.Equal(SellPageModeType.Use, use.Mode);
        // An emptied count field makes SellCount fall back to 1, so the right button uses a single
        // 2302.
        use.TextField.value = "";
        Assert.Equal(1, use.SellCount);
        Click(use.transform.Find("RightButton").gameObject);
        // The reply arrives over later frames, so the test waits for the count to drop before
        // checking exact values.
        Run(() => GameInfo.GetCount(2302) < packs);
        Assert.Equal(packs - 1, GameInfo.GetCount(2302));
        Assert.Equal(gold + 1000, GameInfo.GetCount(10002));
        Assert.Equal(potions + 2, GameInfo.GetCount(2301));

        long keys = GameInfo.GetCount(2303);
        Single<InventoryController>.Instance.RequestSellItem(2303, 1);
        Run(() => GameInfo.GetCount(2303) < keys);
        // gold was read before the use, so 1200 is the use's 1000 plus 200 for the one 2303 sold.
        Assert.Equal(gold + 1200, GameInfo.GetCount(10002));
        Single<UIHandler>.Instance.ReleaseImmediately();
    }

    [Fact]
    public void AnItemPageCombinesItsItemFromItsMakeRow()
    {
        long gold = GameInfo.GetCount(10002), rubies = GameInfo.GetCount(3), stones = GameInfo.GetCount(4);
        Single<UIHandler>.Instance.ShowPage("ItemInfoPage&4&" + stones + "&&&showBtnSources&&haveCombineBtn");
        Transform page = Single<UIHandler>.Instance.GetPage("ItemInfoPage").transform;
        Click(page.Find("ItemOffset/ButtonLayout2/BtnGrid/LowerButton").gameObject);
        // One Increase click makes the count two, and two of id 4 cost four of id 3 and 1000 of id
        // 10002; a request for 50 is then refused.
        Click(page.Find("ItemCombineUnit/IncreaseButton").gameObject);
        Click(page.Find("ItemCombineUnit/CombineButton").gameObject);
        Run(() => GameInfo.GetCount(3) < rubies);
        Assert.Equal(rubies - 4, GameInfo.GetCount(3));
        Assert.Equal(stones + 2, GameInfo.GetCount(4));
        Assert.Equal(gold - 1000, GameInfo.GetCount(10002));
        Assert.Equal("NotEnoughItem", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_ITEMCOMBINE, true, "$id", GameInfo.Cookie, "id", "4", "num", "50")).msg);
        Single<UIHandler>.Instance.ReleaseImmediately();
    }

    [Fact]
    public void TheWorldBossAwardPreviewListsItsRanks()
    {
        // the boss page's map of the day's boss event (the page's scene does not load here), then its award button's page
        Single<AdventureEvilData>.Instance.curBossMap = StaticDatar.G.m_bossMap_dic.GetElement(Single<AdvEventMgr>.Instance.GetNearWordBossEvent().id);
        Single<UIHandler>.Instance.ShowPage("AwardPreviewPage");
        var preview = Single<UIHandler>.Instance.GetPage("AwardPreviewPage").GetComponent<AwardPreviewPage>();
        Assert.Equal(new[] { 1, 2, 3, 10, 50 }, preview.viewHelpper.Data.Cast<JDbossRankAwardSub>().Select(r => r.sort));
        Single<UIHandler>.Instance.ReleaseImmediately();
    }

    [Fact]
    public void TheWorldBossPageShowsNoRankingForAReplyWithoutOne()
    {
        // the page as loaded, its boss scene aside, and the boss data reply as it arrives
        Single<AdventureEvilData>.Instance.curBossMap = StaticDatar.G.m_bossMap_dic.GetElement(Single<AdvEventMgr>.Instance.GetNearWordBossEvent().id);
        AdventureEvilPage page = null;
        // The callback keeps the loaded page's component for the direct call below.
        Single<UIHandler>.Instance.PreLoadPage("AdventureEvilPage", go => page = go.GetComponent<AdventureEvilPage>(), true);
        var reply = new WorldBossData { data = new WorldBossInfo() };
        // BossDataDel is private, so it is found by reflection and invoked with message id 0;
        // renaming it or changing its two parameters breaks the lookup or the call. The empty
        // WorldBossInfo has no ranking, so the record tip shows and the role's own row hides.
        typeof(AdventureEvilPage).GetMethod("BossDataDel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page, new object[] { 0u, reply });
        Assert.True(page.recordTip.activeSelf);
        Assert.False(page.selfUnit.Go.activeSelf);
        Single<UIHandler>.Instance.ReleaseImmediately();
    }

    [Fact]
    public void AnItemIsRefusedWhatTheRoleLacks()
    {
        Assert.Equal("NotEnoughItem", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_USE_ITEM, true, "$id", GameInfo.Cookie, "id", "2304", "num", "50")).msg);
        Assert.Equal("ItemCannotUse", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_USE_ITEM, true, "$id", GameInfo.Cookie, "id", "2301", "num", "1")).msg);
        Assert.Equal("ItemCannotSell", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_SELL_ITEM, true, "$id", GameInfo.Cookie, "id", "2304", "num", "1")).msg);
    }

    [Fact]
    public void TheBlackMarketSellsAndRefreshesItsGoods()
    {
        // After Release, GetShopState(3) gives a state whose goods list fills over frames; Run
        // waits for IsInit.
        ShopController.Release();
        ShopState shop = ShopController.Instance.GetShopState(3);
        Run(() => shop.IsInit);
        Assert.Equal(4, shop.ShopItemList.Count);
        ShopItemModel key = shop.ShopItemList.Find(g => g.ItemId == 2303), chest = shop.ShopItemList.Find(g => g.ItemId == 2304);
        long gold = GameInfo.GetCount(10002), diamonds = GameInfo.GetCount(10001);

        // A buy names the shop, the goods' position and its ShopItemId as sign; the reply's cache
        // is applied before the count is read.
        var bought = (IntMsg)Send((uint)NetworkCmd.NC_MSG_BUY_SHOPITEM, false, "$id", GameInfo.Cookie, "id", "3", "pos", key.ShopPos.ToString(), "sign", key.ShopItemId);
        GameInfo.SyncUserDataAndGetResult(bought.cache);
        Assert.Equal(gold - 1000, GameInfo.GetCount(10002));
        // The bought position is refused with ShopItemRefreshHint, and the chest with
        // NotEnoughItem.
        Assert.Equal("ShopItemRefreshHint", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_BUY_SHOPITEM, true, "$id", GameInfo.Cookie, "id", "3", "pos", key.ShopPos.ToString(), "sign", key.ShopItemId)).msg);
        Assert.Equal("NotEnoughItem", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_BUY_SHOPITEM, true, "$id", GameInfo.Cookie, "id", "3", "pos", chest.ShopPos.ToString(), "sign", chest.ShopItemId)).msg);

        ShopController.Instance.RefreshShopData(3);
        // Run waits for both the first refresh and its 20 of id 10001 to show; afterwards no goods
        // are marked bought.
        Run(() => shop.RefreshTimes == 1 && GameInfo.GetCount(10001) < diamonds);
        Assert.Equal(diamonds - 20, GameInfo.GetCount(10001));
        Assert.DoesNotContain(shop.ShopItemList, g => g.IsBought);
    }

    [Fact]
    public void AChargeStaysUnpaid()
    {
        long diamonds = GameInfo.GetCount(10001);
        SDKManager.PayResult result = SDKManager.PayResult.Unkonw;
        // PayTask is stepped by hand: a CustomYieldInstruction is waited out with Run, and any
        // other yield, null included, gives a null wait and moves straight on.
        var task = SDKManager.PayTask(2, r => result = r);
        while (task.MoveNext())
        {
            var wait = task.Current as CustomYieldInstruction;
            Run(() => wait == null || !wait.keepWaiting);
        }
        Assert.Equal(SDKManager.PayResult.Fail, result);
        Assert.Equal(diamonds, GameInfo.GetCount(10001));
        Assert.False(GameInfo.UserInfo.payment.ContainsKey("2"));
        Assert.Equal("FirstPayNotCharged", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_FPAY, true, "$id", GameInfo.Cookie)).msg);
        Assert.Equal("MonthCardNotBuy", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_MARKET_RECEIVE_MONTH, true, "$id", GameInfo.Cookie, "id", "101")).msg);
    }

    [Fact]
    public void GiftPacksAreListedAndBoughtWithinTheirLimits()
    {
        bool listed = false;
        Single<MarketData>.Instance.Release();
        // SyncData's callback sets listed, which Run waits on before the gift rows are read.
        Single<MarketData>.Instance.SyncData(() => listed = true);
        Run(() => listed);
        Assert.Contains(Single<MarketData>.Instance.giftData.data, g => g._id == "g1" && g.price == 60 && g.LDay == 3);
        long diamonds = GameInfo.GetCount(10001), packs = GameInfo.GetCount(2302);

        // Two of g1 at 60 each cost 120 of id 10001 and give four of 2302; a second two is refused
        // with ShopBuyLimit, and v5 with VipLimit.
        GameInfo.SyncUserDataAndGetResult(((NetMsg)Send((uint)NetworkCmd.NC_MSG_MARKET_GIFT, false, "$id", GameInfo.Cookie, "id", "g1", "num", "2")).cache);
        Assert.Equal(diamonds - 120, GameInfo.GetCount(10001));
        Assert.Equal(packs + 4, GameInfo.GetCount(2302));
        Assert.Equal("ShopBuyLimit", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_MARKET_GIFT, true, "$id", GameInfo.Cookie, "id", "g1", "num", "2")).msg);
        Assert.Equal("VipLimit", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_MARKET_GIFT, true, "$id", GameInfo.Cookie, "id", "v5", "num", "1")).msg);
    }

    [Fact]
    public void TheFundIsBoughtOnceAndRepaidByLevel()
    {
        long diamonds = GameInfo.GetCount(10001);
        // The fund costs 1000 of 10001 and sets isBuyFund; reward 10 then returns 200, leaving the
        // count 800 below the start, while reward 40 is not yet due.
        GameInfo.SyncUserDataAndGetResult(((NetMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_FUND, false, "$id", GameInfo.Cookie)).cache);
        Assert.True(Single<DynamicData>.Instance.isBuyFund);
        Assert.Equal(diamonds - 1000, GameInfo.GetCount(10001));
        Assert.Equal("FundBought", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_FUND, true, "$id", GameInfo.Cookie)).msg);

        GameInfo.SyncUserDataAndGetResult(((NetMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_RECEIVE_FUND, false, "$id", GameInfo.Cookie, "id", "10")).cache);
        Assert.Equal(diamonds - 800, GameInfo.GetCount(10001));
        Assert.Equal("RewardReceived", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_RECEIVE_FUND, true, "$id", GameInfo.Cookie, "id", "10")).msg);
        Assert.Equal("RewardNotTime", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_RECEIVE_FUND, true, "$id", GameInfo.Cookie, "id", "40")).msg);
    }

    [Fact]
    public void ATreasureDrawIsFreeWhileItsRowAllowsThenPaid()
    {
        long gold = GameInfo.GetCount(10002);
        // Draw 1 is free here and gives one reward. Draw 7 gives ten and costs 900 of 10001, less
        // any 10001 drawn: with 50 drawn, the count ends 850 lower. Gold is only checked not to
        // fall.
        var free = (DrawCardMsg)Send((uint)NetworkCmd.NC_MSG_DRAW_CARD, false, "$id", GameInfo.Cookie, "id", "1");
        Assert.True(free.data.free);
        Assert.Single(free.data.reward);
        long diamonds = GameInfo.GetCount(10001);
        var ten = (DrawCardMsg)Send((uint)NetworkCmd.NC_MSG_DRAW_CARD, false, "$id", GameInfo.Cookie, "id", "7");
        GameInfo.SyncUserDataAndGetResult(ten.cache);
        Assert.False(ten.data.free);
        Assert.Equal(10, ten.data.reward.Count);
        Assert.Equal(diamonds - 900 + ten.data.reward.Where(r => r.id == 10001).Sum(r => r.num), GameInfo.GetCount(10001));
        Assert.True(GameInfo.GetCount(10002) >= gold);
    }

    [Fact]
    public void RecycledEquipmentIsSoldForItsPrice()
    {
        long gold = GameInfo.GetCount(10002);
        // Arguments: the sell mode, 1000, resource id 10002, and the keys e1 and e2 split by a
        // comma; with one resource the second count label stays hidden.
        Single<UIHandler>.Instance.ShowPage("RecycleDialogPage&sell&1000&10002&e1,e2", go => go.GetComponent<RecycleDialogPage>().SetDefaultTemplate());
        Transform page = Single<UIHandler>.Instance.GetPage("RecycleDialogPage").transform;
        Assert.False(page.Find("Resource2/CountLabel2").gameObject.activeInHierarchy);
        Click(page.Find("ConfirmButton").gameObject);
        Run(() => GameInfo.GetCount(10002) > gold);
        Assert.Equal(gold + 1000, GameInfo.GetCount(10002));
        // The sale removes both pieces, so selling e1 again is refused with EquipNotExist, and
        // later tests in this class no longer have e1 or e2.
        Assert.False(GameInfo.UserInfo.equip.ContainsKey("e1") || GameInfo.UserInfo.equip.ContainsKey("e2"));
        Assert.Equal("EquipNotExist", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_EQUIP_SELL, true, "$id", GameInfo.Cookie, "ekey", "e1")).msg);
    }

    [Fact]
    public void TheDayVipPointsAreClaimedOnce()
    {
        int before = GameInfo.UserInfo.vipExp;
        GameInfo.SyncUserDataAndGetResult(((NetMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_VIP, false, "$id", GameInfo.Cookie)).cache);
        Assert.Equal(before + 40, GameInfo.UserInfo.vipExp);
        Assert.Equal("RewardReceived", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_VIP, true, "$id", GameInfo.Cookie)).msg);
    }

    [Fact]
    public void TheLimitedGiftsMarkerShowsOnItsChargeUnitAndOpensItsPage()
    {
        Single<GameInfo>.Instance.timeGift = (TimeGiftMsg)Send((uint)NetworkCmd.NC_MSG_LIMIT_GIFT, false, "$id", GameInfo.Cookie);
        // The LimitGift row's val is compared below with the payment rows' ids to find the unit
        // that carries the marker.
        int row = StaticDatar.G.m_LimitGift_dic.GetElement(Single<GameInfo>.Instance.timeGift.data.id).val;
        // the charge page's unit (the page's hall scene does not load here), set with each charge row as the page sets it
        GameObject view = Object.Instantiate(Resources.Load<GameObject>("Prefabs/CustomUI/ChargePage"));
        ChargeUnit unit = view.GetComponent<ChargePage>().chargeUnit.GetComponent<ChargeUnit>();
        unit.gameObject.SetActive(true);
        var rows = StaticDatar.G.m_payment_list.Where(p => p.hide <= 0).ToList();
        // Each row with hide <= 0 is set on the one unit with its index, and the gift marker must
        // be active only on the row whose id equals val.
        Assert.Equal(rows.Select(p => p.id == row), rows.Select((p, i) => { unit.setInfo(p, i); return unit.gift.activeSelf; }));
        unit.setInfo(rows.Single(p => p.id == row), 0);
        Click(unit.gift);
        // GetPage gives null until the page exists; the ?. chain then yields a null int?, null > 0
        // is false, and Run keeps polling.
        Run(() => Single<UIHandler>.Instance.GetPage("TimeGiftPage")?.GetComponent<TimeGiftPage>().scrollViewHelper.Data.Count > 0);
        // The page lists one entry more than the reply's items.
        Assert.Equal(Single<GameInfo>.Instance.timeGift.data.item.Count + 1, Single<UIHandler>.Instance.GetPage("TimeGiftPage").GetComponent<TimeGiftPage>().scrollViewHelper.Data.Count);
        Object.Destroy(view);
        Single<UIHandler>.Instance.ReleaseImmediately();
    }

    [Fact]
    public void TenGoldBuysSellTheBuysLeftTodayAtThePagesPriceThenAreRefused()
    {
        int cap = StaticDatar.G.m_vip_dic.GetElement(GameInfo.UserInfo.Vip).gold;
        // Buys first so that nine buys are left today: with a cap of 50 and 5 already bought, 36
        // are bought now. The Ten button then gets only those nine, and buygold reaches the cap
        // exactly.
        GameInfo.SyncUserDataAndGetResult(((NetMsg)Send((uint)PacketType.BUY, false, "$id", GameInfo.Cookie, "id", "gold", "num", (cap - 9 - GameInfo.UserInfo.record.buygold).ToString())).cache);
        long diamonds = GameInfo.GetCount(10001), gold = GameInfo.GetCount(10002);
        Single<UIHandler>.Instance.ShowPage("BuyGoldPage");
        Click(Single<UIHandler>.Instance.GetPage("BuyGoldPage").transform.Find("TenButton").gameObject);
        Run(() => GameInfo.UserInfo.record.buygold == cap);
        // past the table's rows each buy is priced as the last row: 30 diamonds for 3000 gold
        Assert.Equal((diamonds - 9 * 30, gold + 9 * 3000), (GameInfo.GetCount(10001), GameInfo.GetCount(10002)));
        Assert.Equal("BuyTimesLimit", ((NetMsg)Send((uint)PacketType.BUY, true, "$id", GameInfo.Cookie, "id", "gold", "num", "10")).msg);
        Single<UIHandler>.Instance.ReleaseImmediately();
    }
}
