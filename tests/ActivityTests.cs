// The rewards and activities through the program's own requests and reply classes against the
// server stand-in: a new role's day sign-in (and the day it is kept as), the online reward of the hour, a dynamic activity's
// milestone, a gold mine draw, an exchange, a trial reward tier, the VIP daily gift, a spin of the lucky wheel, a carnival task and step and a story wish, each given once and refused when claimed
// again or before its condition.
using System;
using System.Diagnostics;
using System.Linq;
using NetworkFrame;
using UnityEngine;
using Xunit;

public class ActivityTests : IClassFixture<ServerStandIn>
{
    private readonly string mCookie;

    public ActivityTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
        string name = "act" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Send((uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER, "username", name, "password", "secret");
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", name, "password", "secret");
        Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, "sid", "1", "oid", token.data.oid);
        var created = (CreateMsg)Send((uint)NetworkCmd.NC_MSG_CREATE, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1");
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, "uid", created.data._id, "oid", token.data.oid, "token", token.data.token);
        mCookie = (string)checkin.data["cookie"];
        Assert.Equal(1L, checkin.data.achieve[created.data._id + "-1004"]);
    }

    private static object Send(uint id, params string[] pairs)
    {
        var args = new NetworkArgument();
        for (int i = 0; i < pairs.Length; i += 2) args.AddParam(pairs[i], pairs[i + 1]);
        object reply = null, error = null;
        NetworkHandler.Instance.Request(id, args, (msgId, msg) => reply = msg, (msgId, err) => error = err);
        var clock = Stopwatch.StartNew();
        while (reply == null && error == null && clock.Elapsed.TotalSeconds < 10) EngineHost.RunFrame(0.02f);
        return reply ?? error;
    }

    private string Refused(uint id, params string[] pairs)
    {
        var msg = (NetMsg)Send(id, new[] { "$id", mCookie }.Concat(pairs).ToArray());
        Assert.NotEqual(0, msg.code);
        return msg.msg;
    }

    [Fact]
    public void TheDaysSignInGivesTheFirstDaysDrawOnce()
    {
        Assert.Equal(0, ((RewardData)Send(310000, "$id", mCookie)).data.CLogin);
        var sign = (SignMsg)Send(310005, "$id", mCookie, "id", "1");
        Assert.Equal(0, sign.code);
        AwardItem drawn = Assert.Single(sign.data);
        Assert.Contains(drawn.id, new[] { 10002, 1 });
        Assert.NotNull(sign.cache);
        Assert.Equal("SignInToday", Refused(310005, "id", "1"));
        DateTime today = DateTime.UtcNow.AddHours(8);
        Assert.Equal(today.Year * 10000 + today.Month * 100 + today.Day, ((RewardData)Send(310000, "$id", mCookie)).data.CLogin);
    }

    [Fact]
    public void TheOnlineRewardOfTheHourIsGivenOnceAndNoOtherHoursReward()
    {
        int now = (DateTime.UtcNow.Hour + 8) % 24 / 6 + 1;
        var got = (NetMsg)Send(310007, "$id", mCookie, "id", now.ToString());
        Assert.Equal(0, got.code);
        Assert.NotNull(got.cache);
        Assert.Equal("RewardReceived", Refused(310007, "id", now.ToString()));
        Assert.Equal("RewardNotTime", Refused(310007, "id", (now % 4 + 1).ToString()));
    }

    [Fact]
    public void ADynamicMilestoneIsGivenOnceWhenReachedAndRefusedBefore()
    {
        var rows = (DynamicDataMsg)Send(310008, "$id", mCookie);
        DynamicInfo login = rows.data.Single(d => d._id == "login7");
        Assert.Equal(3, login.item.Count);
        Assert.Empty(login._val);
        Assert.Equal(0, ((NetMsg)Send(310009, "$id", mCookie, "id", login._id, "k", "1")).code);
        Assert.Equal("ActiveReceived", Refused(310009, "id", login._id, "k", "1"));
        Assert.Equal("ActiveNotReach", Refused(310009, "id", login._id, "k", "2"));
        Assert.Equal(1, ((DynamicDataMsg)Send(310008, "$id", mCookie)).data.Single(d => d._id == "login7")._val["1"]);
    }

    [Fact]
    public void ACarnivalTaskIsGivenOnceWhenDoneAndItsStepFollowsTheClaimedTasks()
    {
        Assert.Equal("CarnivalNotDone", Refused(336001, "id", "1"));
        Assert.Equal("CarnivalNotDone", Refused(336000, "id", "102"));
        Assert.Equal("CarnivalNotDone", Refused(336000, "id", "201"));
        Assert.Equal(0, ((NetMsg)Send(336000, "$id", mCookie, "id", "101")).code);
        Assert.Equal("CarnivalReceived", Refused(336000, "id", "101"));
        Assert.Equal(0, ((NetMsg)Send(336001, "$id", mCookie, "id", "1")).code);
        Assert.Equal("CarnivalNotDone", Refused(336001, "id", "2"));
    }

    [Fact]
    public void AStoryWishWaitsForItsStage()
    {
        Assert.Equal("WishNotReach", Refused(112007, "id", "1"));
    }

    [Fact]
    public void AGoldMineDrawPaysAndDigsOnceAndTheNextWaitsForItsVip()
    {
        var dug = (NetMsg)Send(310009, "$id", mCookie, "id", "goldmine", "k", "1");
        Assert.Equal(0, dug.code);
        Assert.Equal(150L, Convert.ToInt64(((System.Collections.Generic.Dictionary<string, object>)dug.cache.info_add)["zb"]));
        Assert.Equal("ActiveReceived", Refused(310009, "id", "goldmine", "k", "1"));
        Assert.Equal("ActiveNotReach", Refused(310009, "id", "goldmine", "k", "2"));
    }

    [Fact]
    public void AnExchangeWithNoLimitIsMadeWhileItsPriceIsPaid()
    {
        Assert.Equal(0, ((NetMsg)Send(310009, "$id", mCookie, "id", "exchange", "k", "2")).code);
        Assert.Equal("NotEnoughItem", Refused(310009, "id", "exchange", "k", "2"));
        Assert.Equal("NotEnoughItem", Refused(310009, "id", "exchange", "k", "1"));
    }

    [Fact]
    public void ATrialTierIsGivenOnceItsLoginDaysAreReached()
    {
        Assert.Equal(0, ((NetMsg)Send(334002, "$id", mCookie, "k", "0")).code);
        Assert.Equal("ActiveReceived", Refused(334002, "k", "0"));
        Assert.Equal("ActiveNotReach", Refused(334002, "k", "1"));
    }

    [Fact]
    public void ASpinPaysItsDiamondsAndGivesWhereItLands()
    {
        var spun = (TuranTableMsg)Send(337000, "$id", mCookie, "num", "1");
        Assert.Equal(0, spun.code);
        Assert.InRange(Assert.Single(spun.data), 0, 11);
        Assert.NotNull(spun.cache);
        Assert.Equal("NotEnoughItem", Refused(337000, "num", "10"));
    }

    [Fact]
    public void TheVipDailyGiftIsGivenOnceADay()
    {
        var got = (NetMsg)Send(313003, "$id", mCookie);
        Assert.Equal(0, got.code);
        Assert.NotNull(got.cache);
        Assert.Equal("VipAwardReceived", Refused(313003));
    }
}
