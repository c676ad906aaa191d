// The veteran's cultivation through the program's own requests against the server stand-in: the
// wings trained, broken through and worn, and refused when the feathers run out or a wing is shut;
// the honour points spent up to the level's points and each attribute's max, and reset for diamonds;
// the companions unlocked by level or by soul stones, levelled to their rank's limit, ranked up for
// soul stones and gold and set in the lineup; the soul book filled with a monster's soul pieces up to
// its max.
using System.Diagnostics;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;
using static Requests;

public class CultivateTests : IClassFixture<ServerStandIn>
{
    private readonly string mCookie;

    public CultivateTests(ServerStandIn server)
    {
        mCookie = CheckIn(server);
    }

    // The veteran checked in on the class's server: its cookie.
    internal static string CheckIn(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
        return VeteranCookie();
    }

    private NetMsg Game(NetworkCmd id, params string[] pairs)
    {
        var all = new string[pairs.Length + 2];
        all[0] = "$id";
        all[1] = mCookie;
        pairs.CopyTo(all, 2);
        return Send(id, all);
    }

    [Fact]
    public void WingsTrainBreakThroughAndAreWornUntilTheFeathersRunOut()
    {
        var trained = Game(NetworkCmd.WINS_LEVELUP, "id", "0");
        Assert.Equal(0, trained.code);
        Assert.Equal(50, trained.cache.info_set.wing.exp);
        Assert.Equal(1, trained.cache.item_sub["6"]);
        Assert.Equal(1000, trained.cache.info_sub["gb"]);
        Assert.Equal(1, Game(NetworkCmd.WINS_LEVELUP, "id", "0").cache.info_set.wing.lv);
        Assert.Equal("WingNotOpen", Game(NetworkCmd.WINGS_SELECT, "id", "702").msg);
        var broken = Game(NetworkCmd.WINS_LEVELUP, "id", "1");
        Assert.Equal(2, broken.cache.info_set.wing.lv);
        Assert.Equal(2, broken.cache.item_sub["6"]);
        Assert.Equal(702, Game(NetworkCmd.WINGS_SELECT, "id", "702").cache.info_set.wing.id);
        Assert.Equal("WingNotOpen", Game(NetworkCmd.WINGS_SELECT, "id", "703").msg);
        Assert.Equal(0, Game(NetworkCmd.WINS_LEVELUP, "id", "2").code);
        Assert.Equal("NotEnoughItem", Game(NetworkCmd.WINS_LEVELUP, "id", "2").msg);
    }

    [Fact]
    public void HonourPointsAreSpentWithinTheLevelsPointsAndResetForDiamonds()
    {
        Assert.Equal("HonorAttrMax", Game(NetworkCmd.NC_MSG_HONOR_POINT, "data", "3,4").msg);
        var spent = Game(NetworkCmd.NC_MSG_HONOR_POINT, "data", "1,2,2,3");
        Assert.Equal(0, spent.code);
        Assert.Equal(3, spent.cache.info_set.honorAttr["2"]);
        Assert.Equal("HonorPointNotEnough", Game(NetworkCmd.NC_MSG_HONOR_POINT, "data", "3,2").msg);
        var reset = Game(NetworkCmd.NC_MSG_HONOR_RESET);
        Assert.Equal(100, reset.cache.info_sub["zb"]);
        Assert.Equal(0, Game(NetworkCmd.NC_MSG_HONOR_POINT, "data", "3,1").code);
    }

    [Fact]
    public void CompanionsUnlockLevelRankUpAndJoinTheLineup()
    {
        Assert.Equal("OK", ((StringMsg)Game(NetworkCmd.NC_MSG_VALKYRJA_UNLOCK, "id", "1")).data);
        Assert.Equal("already_unlocked", Game(NetworkCmd.NC_MSG_VALKYRJA_UNLOCK, "id", "1").msg);
        Assert.Equal(10, Game(NetworkCmd.NC_MSG_VALKYRJA_UNLOCK, "id", "2").cache.item_sub["7"]);
        var levelled = (IntMsg)Game(NetworkCmd.NC_MSG_VALKYRJA_LEVELUP, "id", "1", "num", "5");
        Assert.Equal(2, levelled.data);
        Assert.Equal(3, levelled.cache.info_set.pet["1"].lv);
        Assert.Null(levelled.cache.item_sub);
        Assert.Equal("NotEnoughItem", Game(NetworkCmd.NC_MSG_VALKYRJA_LEVELUP, "id", "1").msg);
        var ranked = Game(NetworkCmd.NC_MSG_VALKYRJA_RANKUP, "id", "1").cache;
        Assert.Equal(1, ranked.info_set.pet["1"].rank);
        Assert.Equal(2, ranked.item_sub["7"]);
        Assert.Equal(1000L, System.Convert.ToInt64(ranked.info_sub["gb"]));
        Assert.Equal("ValkyrjaLocked", Game(NetworkCmd.NC_MSG_VALKYRJA_SET, "ids", "1,3").msg);
        Assert.Equal(new[] { 2, 1 }, ((IntListMsg)Game(NetworkCmd.NC_MSG_VALKYRJA_SET, "ids", "2,1")).data);
    }

    [Fact]
    public void TheTreasureDrawsTakeTheirTopRowPastItsLevel()
    {
        // at level 60 the gold draw's second row stands before the ten gold draws' rows: its free draw is offered
        MainPageTests.LoadStaticData();
        GameInfo.UserInfo = new UserData();
        GameInfo.UserInfo.Update(new CheckinMsg { data = Requests.CheckIn("veteran", "vet1234") });
        GameInfo.UserInfo["lv"] = 60;
        Assert.True(ValkyrjaTreasurePage.ShowNotification());
    }

    [Fact]
    public void SoulPiecesFillTheBookUpToTheMonstersMax()
    {
        // the book's page fills the Frost wolf's first level from its four pieces and redraws once full
        UIHandler ui = MainPageTests.LoadStaticData();
        GameInfo.UserInfo = new UserData();
        GameInfo.UserInfo.Update(new CheckinMsg { data = Requests.CheckIn("veteran", "vet1234") });
        if (AvatarBank.GetSingle() == null) ui.GetUnitInstance("AvatarBank", new GameObject("Units").transform, Vector3.one);
        ui.ShowPage("SoulChapterBookPage&1");
        Transform page = ui.GetPage("SoulChapterBookPage").transform;
        UILabel count = page.Find("NotifyCountLabel").GetComponent<UILabel>();
        Assert.Equal("4", count.text);
        UICamera.Notify(page.Find("OperationButton").gameObject, "OnClick", null);
        var clock = Stopwatch.StartNew();
        while (count.text == "4" && clock.Elapsed.TotalSeconds < 10) EngineHost.RunFrame(0.05f);
        Assert.Equal("1", count.text);
        Assert.EndsWith("Lv.2", page.Find("Chapter/Offset/RightPage/Progress/AttrLabel").GetComponent<UILabel>().text);
        Assert.Equal(1, GameInfo.GetCount(2501));
        ui.ReleaseImmediately();
        Assert.Equal("SoulReachMax", Send(NetworkCmd.NC_MSG_SOUL_COLLECTION, "$id", GameInfo.Cookie, "id", "1", "num", "4").msg);
        Assert.Equal("NotEnoughItem", Send(NetworkCmd.NC_MSG_SOUL_COLLECTION, "$id", GameInfo.Cookie, "id", "2", "num", "3").msg);
    }
}

// The medal group with a veteran of its own (the cultivation above spends the feathers that its
// wings task asks for): each task claimed once when its deed is done, and a higher medal's gate
// claimed as the medal page's upgrade, which raises the medal.
public class MedalTests : IClassFixture<ServerStandIn>
{
    private readonly string mCookie;

    public MedalTests(ServerStandIn server)
    {
        mCookie = CultivateTests.CheckIn(server);
    }

    [Fact]
    public void MedalTasksAreClaimedOnceDoneAndTheUpgradeRaisesTheMedal()
    {
        var claimed = (TaskData)Send(NetworkCmd.NC_MSG_TASK_RECEIVE, "$id", mCookie, "id", MedalGroup);
        Assert.Equal(1000, claimed.cache.info_add["gb"]);
        Assert.Equal(302, claimed.data[MedalGroup].id);
        Assert.Equal("TaskNotDone", Send(NetworkCmd.NC_MSG_TASK_RECEIVE, "$id", mCookie, "id", MedalGroup).msg);
        Assert.Equal(1, Send(NetworkCmd.WINS_LEVELUP, "$id", mCookie, "id", "0").cache.task[MedalGroup]);
        Assert.Equal(303, ((TaskData)Send(NetworkCmd.NC_MSG_TASK_RECEIVE, "$id", mCookie, "id", MedalGroup)).data[MedalGroup].id);
        var upgraded = (TaskData)Send(NetworkCmd.NC_MSG_TASK_RECEIVE, "$id", mCookie, "id", MedalGroup);
        Assert.Equal(1, upgraded.cache.info_add["medal"]);
        Assert.Equal(304, upgraded.data[MedalGroup].id);
        Assert.Equal("TaskNotDone", Send(NetworkCmd.NC_MSG_TASK_RECEIVE, "$id", mCookie, "id", MedalGroup).msg);
    }

    private const string MedalGroup = "3";
}
