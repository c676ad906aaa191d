// The main page's own requests against the server stand-in: the announcements that AnnouncePage
// lists come from the server's news rows, the lobby's players are the server's other roles and a
// ping keeps a role online; a system's help lists its guide messages from the static data, and the
// gem page shows a new role's first armour part with its four slots, open from their levels; won
// stages raise a new role to level 2, which the client counts for its level-up page.
using System;
using System.Diagnostics;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;
using static Requests;

public class MainPageTests : IClassFixture<ServerStandIn>
{
    public MainPageTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    [Fact]
    public void TheAnnouncementsAreTheServersNewsRows()
    {
        object reply = null;
        var args = new NetworkArgument();
        args.AddParam("$id", "");
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_NEWS, args, (id, msg) => reply = msg);
        // The wait lasts up to ten seconds; if no reply came, IsType fails on null.
        var clock = Stopwatch.StartNew();
        while (reply == null && clock.Elapsed.TotalSeconds < 10)
        {
            EngineHost.RunFrame(0.02f);
        }
        var news = Assert.IsType<AnnounceData>(reply);
        // The names are compared in order, so the news rows must come back in the server's order.
        Assert.Equal(new[] { "Welcome", "Mail rewards" }, news.data.ConvertAll(n => n.name));
        Assert.Equal("MailPage", news.data[1].jumpTarget);
    }

    /// <summary>
    /// Each call makes a fresh account from a random eight-hex-digit name, so roles from other
    /// tests or runs never collide. It registers, logs in, lists roles, creates a role of class 1
    /// and checks in, then returns the role id, the cookie from the check-in data and the whole
    /// check-in message.
    /// </summary>
    static (string uid, string cookie, CheckinMsg checkin) CheckIn()
    {
        string name = "main" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Send(NetworkCmd.NC_MSG_PLATFROM_REGISTER, "username", name, "password", "secret");
        var token = (ServerToken)Send(NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", name, "password", "secret");
        Send(NetworkCmd.NC_MSG_SERVER_ROLE_LIST, "sid", "1", "oid", token.data.oid);
        var created = (CreateMsg)Send(NetworkCmd.NC_MSG_CREATE, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1");
        var checkin = (CheckinMsg)Send(NetworkCmd.NC_MSG_CHECKIN, "uid", created.data._id, "oid", token.data.oid, "token", token.data.token);
        return (created.data._id, (string)checkin.data["cookie"], checkin);
    }

    [Fact]
    public void TheLobbyListsTheServersOtherRolesTheLatestPingedFirst()
    {
        var (uid, cookie, _) = CheckIn();
        var (other, otherCookie, _) = CheckIn();
        // Only the second role is pinged. A ping with a cookie the server doesn't know comes back
        // with msg AccountLogout.
        Assert.Equal(0, Send(NetworkCmd.NC_MSG_PING, "branch", otherCookie).code);
        Assert.Equal("AccountLogout", Send(NetworkCmd.NC_MSG_PING, "branch", "nobody").msg);

        // With size 1 the single entry is the latest pinged role; with size 100 the caller's own
        // role is still absent.
        var online = (SimpleUserList)Send(NetworkCmd.NC_MSG_ONLINE_LIST, "$id", cookie, "size", "1");
        Assert.Equal(other, Assert.Single(online.data)._id);
        online = (SimpleUserList)Send(NetworkCmd.NC_MSG_ONLINE_LIST, "$id", cookie, "size", "100");
        Assert.DoesNotContain(online.data, u => u._id == uid);
    }

    // The served static data loaded afresh, and a new page handler.
    internal static UIHandler LoadStaticData()
    {
        // Releasing before Init makes the data load afresh even if an earlier test loaded it. The
        // new handler is installed as the singleton that pages use.
        StaticDatar.Release();
        StaticDatar.G.Init(DataStaticTests.ServedData());
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        return ui;
    }

    [Fact]
    public void TheGemPageShowsTheFirstPartsFourSlotsOpenFromTheirLevels()
    {
        UIHandler ui = LoadStaticData();
        GameInfo.UserInfo = new UserData();
        GameInfo.UserInfo.Update(CheckIn().checkin);
        // GameMain is only made when none exists, under a new Boot object.
        if (GameMain.GetSingle() == null) ui.GetUnitInstance("GameMain", new GameObject("Boot").transform, Vector3.one);
        ui.ShowPage("GemPlugPage");

        GameObject page = ui.GetPage("GemPlugPage");
        Assert.Equal("Weapon", page.transform.Find("PartLabel").GetComponent<UILabel>().text);
        var slots = System.Array.ConvertAll(new[] { 1, 2, 3, 4 }, i => page.transform.Find("GemSlot" + i + "/GemSlotUnit").GetComponent<GemSlotUnit>().Data);
        // Slot 1 opens at level 0 and the others at 10, 20 and 30, so the new role's level lies
        // below 10.
        Assert.Equal(new[] { false, true, true, true }, System.Array.ConvertAll(slots, slot => slot.IsLocked));
        Assert.Equal(new[] { 0, 10, 20, 30 }, System.Array.ConvertAll(slots, slot => slot.LimitLevel));
        ui.ReleaseImmediately();
    }

    [Fact]
    public void ASystemsHelpListsItsGuideMessages()
    {
        UIHandler ui = LoadStaticData();
        // Showing the guide opens HelpPage, whose scroll data then holds the guide's two messages
        // in order.
        GuidePage.ShowGuide(GuideType.GemPlug);

        HelpPage help = ui.GetPage("HelpPage").GetComponent<HelpPage>();
        Assert.Equal(new object[] { "Each armour part has four gem slots, one colour each.", "A slot opens at its level; a gem of its colour goes in it." }, help.scrollHelper.Data);
        ui.ReleaseImmediately();
    }

    [Fact]
    public void StagesWonRaiseTheLevelWhenTheExperienceReachesTheNextLevelsRow()
    {
        LoadStaticData();
        var (_, cookie, checkin) = CheckIn();
        GameInfo.UserInfo = new UserData();
        GameInfo.UserInfo.Update(checkin);
        GameInfo.Cookie = cookie;
        // The counter is read first, so the final check counts only the increment from this role.
        int gained = Single<GuideCenter>.Instance.cacheLevelUp;
        // Each stage finish returns a cache that is applied to UserInfo. After stages 101 and 102
        // the level is still 1; stage 103 raises it to 2, and the counter grows by exactly one.
        GameInfo.UserInfo.Update(((NetMsg)Send((uint)NetworkCmd.NC_MSG_RISK_STAGE_FINISH, false, "$id", cookie, "id", "101")).cache);
        GameInfo.UserInfo.Update(((NetMsg)Send((uint)NetworkCmd.NC_MSG_RISK_STAGE_FINISH, false, "$id", cookie, "id", "102")).cache);
        Assert.Equal(1, GameInfo.UserInfo.Level);
        GameInfo.UserInfo.Update(((NetMsg)Send((uint)NetworkCmd.NC_MSG_RISK_STAGE_FINISH, false, "$id", cookie, "id", "103")).cache);
        Assert.Equal(2, GameInfo.UserInfo.Level);
        Assert.Equal(gained + 1, Single<GuideCenter>.Instance.cacheLevelUp);
    }
}
