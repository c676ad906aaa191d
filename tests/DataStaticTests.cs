using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Xunit;

public class DataStaticTests : IClassFixture<ServerStandIn>
{
    /// <summary>
    /// The fixture's server, kept for its Url in the download test.
    /// </summary>
    private readonly ServerStandIn mServer;

    public DataStaticTests(ServerStandIn server)
    {
        mServer = server;
    }

    // The static data that the server stand-in serves.
    internal static string ServedData()
    {
        string dir = AppContext.BaseDirectory;
        // Walks up one directory at a time until one holds stubs/Server/data; at the root
        // GetDirectoryName returns null and Path.Combine then throws.
        while (!Directory.Exists(Path.Combine(dir, "stubs", "Server", "data"))) { dir = Path.GetDirectoryName(dir); }
        // Only the first file matching StaticData_* is read; an empty folder throws on the index.
        return File.ReadAllText(Directory.GetFiles(Path.Combine(dir, "stubs", "Server", "data"), "StaticData_*")[0]);
    }

    // GameRooter's parse step over the served data, then the fight's preparation passes.
    static void Parse(string data)
    {
        StaticDatar.Release();
        GameRooter rooter = new GameRooter();
        // The text is put into the private sdata field before the parse step is invoked; a null
        // leaves the step to find data elsewhere, which LocalFileStandsForMissingData relies on.
        typeof(GameRooter).GetField("sdata", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(rooter, data);
        typeof(GameRooter).GetMethod("ParseStaticData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rooter, null);
        // GetMethods lists public methods only, so just the public _Pre passes run, in an order
        // the code does not fix, against G.
        foreach (MethodInfo pre in typeof(StaticDatar).GetMethods())
        {
            if (pre.Name.EndsWith("_Pre")) { pre.Invoke(StaticDatar.G, null); }
        }
    }

    [Fact]
    public void InitFillsEveryTable()
    {
        // GameRooter's download step: the file the server serves, whose digest the version file gives
        StreamLoad.DownLoadUrl.ResBaseURL = mServer.Url;
        string served = null;
        bool done = false;
        Single<ResourceLoad.AssetHandler>.Instance.LoadAsset("StaticData_us_1", s => { served = s; done = true; });
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // The load completes on engine frames, so frames are pumped until the callback fires or
        // ten seconds pass; a timeout leaves served null for the next assert.
        while (!done && clock.Elapsed.TotalSeconds < 10) { UnityEngine.EngineHost.RunFrame(0.02f); }
        Assert.NotNull(served);
        string md5 = new System.Net.Http.HttpClient().GetStringAsync(mServer.Url + "/hosclient_us/DataVer1.txt").Result;
        // The version file is JSON whose md5 field is the digest CheckKey compares the served text
        // against.
        Assert.True(Single<GameCore.Utility>.Instance.CheckKey(served, ValneLix.JsonMapper.Instance.ToObject<StaticDataVesoinInfo>(md5).md5));
        // Releasing here makes the IsLoaded check before Parse independent of whatever earlier
        // tests left in G.
        StaticDatar.Release();
        Assert.False(StaticDatar.IsLoaded);
        Parse(served);
        Assert.True(StaticDatar.IsLoaded);
        foreach (FieldInfo field in typeof(StaticDatar).GetFields())
        {
            if (field.Name.StartsWith("m_"))
            {
                // Every public m_ field must be a collection: those ending _list need at least two
                // rows, the rest at least one.
                Assert.True(((ICollection)field.GetValue(StaticDatar.G)).Count > (field.Name.EndsWith("_list") ? 1 : 0), field.Name + " is short");
            }
        }
        Assert.Equal(StaticDatar.G.m_NClass_list.Count, StaticDatar.G.m_NClass_dic.Count);
        Assert.NotNull(StaticDatar.G.m_base_dic["maxULv"].val);
    }

    [Fact]
    public void LocalFileStandsForMissingData()
    {
        // The file is named from FilePath, curLocalName and curDataVersion; TryRefresh turns true
        // only once this file exists.
        string file = GameCore.Config.FilePath + "StaticData_" + GameCore.Config.curLocalName + "_" + GameCore.Config.curDataVersion + ".byte";
        Directory.CreateDirectory(GameCore.Config.FilePath);
        // Deleting first makes the missing-file case hold whatever an earlier run left behind.
        File.Delete(file);
        Assert.False(new DataMaker().TryRefresh());
        Parse(null);
        Assert.False(StaticDatar.IsLoaded);
        File.WriteAllText(file, ServedData());
        try
        {
            // G is reset to an empty JSON object before the refresh, and IsLoaded stays false
            // until the parse step runs.
            StaticDatar.G.Init("{}");
            Assert.True(new DataMaker().TryRefresh());
            Assert.False(StaticDatar.IsLoaded);
            Parse(null);
            Assert.True(StaticDatar.IsLoaded);
            Assert.NotEmpty(StaticDatar.G.m_NClass_list);
        }
        finally { File.Delete(file); }
    }

    [Fact]
    public void TheServedEventsOpenOnEveryServerWeekdaySundayToo()
    {
        StaticDatar.Release();
        StaticDatar.G.Init(ServedData());
        GameCore.ServerTime time = Single<GameCore.ServerTime>.Instance;
        try
        {
            // noon of the server's days from Monday 14 to Sunday 20 December 2026
            for (int day = 14; day <= 20; day++)
            {
                // Init takes the time in Unix milliseconds; ServerTime.Now follows it, and the
                // failure messages print its weekday.
                time.Init(new DateTimeOffset(2026, 12, day, 4, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds());
                // World boss 9 and every event row's week value must all accept the same day.
                Assert.True(Single<AdvEventMgr>.Instance.isWordBossOpen(9), GameCore.ServerTime.Now.DayOfWeek + ": the world boss is closed");
                Assert.All(StaticDatar.G.m_event_list, e => Assert.True(time.IsWeekday(e.week), GameCore.ServerTime.Now.DayOfWeek + ": event " + e.id + " is closed"));
            }
        }
        finally
        {
            // Puts the shared clock back on real time so later tests do not run on the fixed day.
            time.Init(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            StaticDatar.Release();
        }
    }

    [Fact]
    public void LevelTableCoversEveryLevel()
    {
        StaticDatar.Release();
        StaticDatar.G.Init(ServedData());
        JsonDic<JDNLevel> levels = StaticDatar.G.m_NLevel_dic;
        // GetExpByLv clamps: a level five past MaxLv gives MaxLv's exp, and level 0 gives level
        // 1's exp.
        Assert.Equal(levels[LevelHelper.MaxLv].exp, levels.GetExpByLv(LevelHelper.MaxLv + 5));
        Assert.Equal(levels[1].exp, levels.GetExpByLv(0));
        // The second level table must also have a row for the top level.
        Assert.True(StaticDatar.G.m_level_dic.ContainsKey(LevelHelper.MaxLv));
    }
}

public class DataSystemOpenTests
{
    // A level-1 player with no stage passed and no VIP, on the served data
    static UserData NewPlayer()
    {
        StaticDatar.Release();
        StaticDatar.G.Init(DataStaticTests.ServedData());
        // Cleared so entries from an earlier player cannot affect the page checks.
        GameCore.GameInfo.PageRightDic.Clear();
        UserData user = GameCore.GameInfo.UserInfo;
        GameCore.GameInfo.UserInfo = new UserData();
        GameCore.GameInfo.UserInfo["lv"] = 1;
        // Returns the previous UserInfo, not the new one, so Restore can put it back.
        return user;
    }

    static void Restore(UserData user)
    {
        GameCore.GameInfo.UserInfo = user;
        GameCore.GameInfo.PageRightDic.Clear();
        StaticDatar.Release();
    }

    [Fact]
    public void MenusAndPagesResolveToSystemOpenRows()
    {
        UserData user = NewPlayer();
        try
        {
            GameCore.UIHandler ui = Single<GameCore.UIHandler>.Instance;
            // the main page's fold and cultivate menus, its play modes, the tab menus' ids
            foreach (int id in new[] { 56, 36, 50, 71, 73, 69, 55, 62, 29, 64, 51, 1, 3, 4, 7, 10, 30, 33, 34, 35, 15, 17, 19, 72, 25 })
            {
                // PageCheckIn answers in the form open&id&message; for these ids the first part
                // must be true and the second echoes the id.
                Assert.StartsWith("true&" + id + "&", ui.PageCheckIn(id));
            }
            // the equipment, hero stages, 3v3 arena, guild raid and wish open later
            foreach (int id in new[] { 22, 2, KeyWords.KeyWord_Atn33, 57, 63 })
            {
                Assert.StartsWith("false&" + id + "&", ui.PageCheckIn(id));
            }
            foreach (string page in new[] { "TimeGiftPage", "FirstPayPage", "ScoreboardPage", "SoulChapterBookPage", "UnderPage", "ValkyrjaTreasurePage",
                "WingsPage", "ZhanChangPage&3", "AmbitPage", "EnchantPage", "HonorPage", "ElementPage", "RunePlugPage", "RuneLevelUpPage", "GemPlugPage",
                "GemCombinePage", "ValkyrjaPage", "WorldTreePage", "SkillPage", "TalentPage", "EquipPowerUpPage", "EquipEvolvePage",
                "EquipRandAttrPage", "EquipInhertPage", "ShopPage&3", "OfflinePvpPage", "ArenaRootPage", "RiskPage", "TreasureCavePage",
                "AdventureKinDetailPage", "AdventureEvilPage", "UnionPage", "MedalPage", "TeamBoardPage", "CharacterPage" })
            {
                // A page name resolves to a row id in the second part, which must not be 0.
                Assert.NotEqual("0", ui.PageCheckIn(page).Split('&')[1]);
                Assert.True(ui.IsPageCheckIn(page), page);
            }
            // Row 69 names no page, while row 36 names a shop page with its tab after the &.
            Assert.Equal("", StaticDatar.G.m_SystemOpen_dic[69].uiName);
            Assert.Equal("ShopPage&3", StaticDatar.G.m_SystemOpen_dic[36].uiName);
        }
        finally { Restore(user); }
    }

    [Fact]
    public void SystemAboveThePlayersLevelIsLockedWithItsMessage()
    {
        UserData user = NewPlayer();
        try
        {
            GameCore.UIHandler ui = Single<GameCore.UIHandler>.Instance;
            JDSystemOpen pvp3 = StaticDatar.G.m_SystemOpen_dic[KeyWords.KeyWord_Atn33];
            Assert.True(pvp3.lv > 1);
            // ArenaPage with argument 2 resolves to the 3v3 row, so at level 1 it answers false
            // with that row's message.
            Assert.Equal("false&" + pvp3.id + "&" + pvp3.msg, ui.PageCheckIn("ArenaPage", "2"));
            // CheckInPage with 8 returns just that message while locked, and an empty string once
            // open.
            Assert.Equal(pvp3.msg, ui.CheckInPage(8, string.Empty));
            Assert.False(string.IsNullOrEmpty(pvp3.msg));
            // the main page announces the first system still locked, and its detail page has a text for it
            GuideCenter guide = Single<GuideCenter>.Instance;
            // A fresh GuideCenter is swapped in so its answer does not rest on the shared one's
            // state, and the old one is restored at once.
            Single<GuideCenter>.Instance = new GuideCenter();
            int next = Single<GuideCenter>.Instance.GetNextSysOpen();
            Single<GuideCenter>.Instance = guide;
            Assert.StartsWith("false&" + next + "&", ui.PageCheckIn(next));
            Assert.False(string.IsNullOrEmpty(StaticDatar.G.m_SystemOpenmsg_dic.StringDic[next.ToString()]));
            // Setting lv to exactly the row's lv opens it, so the gate admits a level equal to the
            // row's.
            GameCore.GameInfo.UserInfo["lv"] = pvp3.lv;
            Assert.True(ui.IsPageCheckIn("ArenaPage&2"));
            Assert.Equal("", ui.CheckInPage(8, string.Empty));
            // the wish waits for its stage whatever the level
            JDSystemOpen wish = StaticDatar.G.m_SystemOpen_dic[63];
            Assert.Equal(wish.msg, ui.CheckInPage("WishGiftPage"));
            GameCore.GameInfo.UserInfo.step = new System.Collections.Generic.List<int> { wish.gkid };
            // IsOpen turns true once step lists the row's gkid, so here the passed stage, not lv,
            // decides.
            Assert.True(wish.IsOpen());
        }
        finally { Restore(user); }
    }
}

public class DataStaticPassTests
{
    [Fact]
    public void PrePassOrdersTableById()
    {
        StaticDatar.Release();
        StaticDatar.G.Init("{\"guideStep\":[{\"id\":12,\"group\":2},{\"id\":3,\"group\":1},{\"id\":7,\"group\":1}]}");
        StaticDatar.G.guideStep_Pre();
        // Rows arrive as 12, 3, 7; guideStep_Pre sorts them by id, and the dictionary's ElementAt
        // follows that order, so position 2 is id 12.
        Assert.Equal(new[] { 3, 7, 12 }, StaticDatar.G.m_guideStep_list.ConvertAll(s => s.id).ToArray());
        Assert.Equal(12, StaticDatar.G.m_guideStep_dic.ElementAt(2).id);
        // Integer and string keys reach the same row object.
        Assert.Same(StaticDatar.G.m_guideStep_dic[7], StaticDatar.G.m_guideStep_dic.GetElement("7"));
    }

    [Fact]
    public void TablesKeepKeysAndText()
    {
        StaticDatar.Release();
        StaticDatar.G.Init("{\"autoNameTeam\":{\"1\":\"Red\",\"2\":\"Blue\"},\"MsgList\":[{\"id\":\"hi\",\"des\":\"Hello\"}],\"base\":[{\"id\":\"maxULv\",\"val\":\"10\"}]}");
        // autoNameTeam is a plain object of strings and MsgList an array of id/des rows, yet both
        // are read through StringDic by key.
        Assert.Equal("Blue", StaticDatar.G.m_autoNameTeam_dic.StringDic["2"]);
        Assert.Equal("Hello", StaticDatar.G.m_MsgList_dic.StringDic["hi"]);
        Assert.Equal("10", StaticDatar.G.m_base_dic["maxULv"].val);
        // GetElement returns null for an absent key, and a table absent from the JSON is still
        // there to query, just empty.
        Assert.Null(StaticDatar.G.m_base_dic.GetElement("missing"));
        Assert.False(StaticDatar.G.m_NClass_dic.ContainsKey(1));
    }
}

public class DataTextTests
{
    [Fact]
    public void MessageListReferenceFeedsLocalization()
    {
        TextReference tr = UnityEngine.Resources.Load<TextReference>("LocalDynamicRes/MsgListRef");
        Assert.NotEmpty(tr.targetList);
        // Each text asset the reference lists is appended to Localization before any lookup.
        foreach (UnityEngine.TextAsset ta in tr.targetList) { Localization.Append(ta); }
        Assert.Equal("The server does not answer. Try again?", Localization.Get("NetTimeOut"));
        // With an integer id and an argument, Get returns that message's text with the argument
        // placed in it.
        Assert.Equal("Reach VIP2 to buy more.", Localization.Get(4222, "VIP2"));
        // UnPackControl shows each tip's title and body, split at '&'
        for (int i = 0; i < 12; i++) { Assert.Equal(2, Localization.Get("tips" + i).Split('&').Length); }
    }
}
