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

/// <summary>
/// Each test registers, logs in and creates its own role through the request chain in the
/// constructor, then claims one reward or activity and checks that the first claim replies with
/// code 0 and a repeated or premature claim fails with a named message. xUnit builds a new instance
/// for each test, so every test gets a fresh role, while the server fixture is shared across them.
/// Send waits for a reply by running engine frames, and Refused adds the role's cookie and expects
/// a nonzero code.
/// </summary>
public class ActivityTests : IClassFixture<ServerStandIn>
{
    /// <summary>
    /// The check-in's cookie, sent as "$id" with every later request; it is set once, in the
    /// constructor.
    /// </summary>
    private readonly string mCookie;

    public ActivityTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
        // Eight hex characters of a Guid ("N" format has no hyphens) give each instance a name not
        // yet registered on the shared server.
        string name = "act" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Send((uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER, "username", name, "password", "secret");
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", name, "password", "secret");
        Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, "sid", "1", "oid", token.data.oid);
        // Create and check-in reuse the oid and token from the login reply, so these requests must
        // run in this order.
        var created = (CreateMsg)Send((uint)NetworkCmd.NC_MSG_CREATE, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1");
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, "uid", created.data._id, "oid", token.data.oid, "token", token.data.token);
        mCookie = (string)checkin.data["cookie"];
        // The check-in's achieve map already holds 1 under the new role's id joined to "-1004".
        Assert.Equal(1L, checkin.data.achieve[created.data._id + "-1004"]);
    }

    private static object Send(uint id, params string[] pairs)
    {
        var args = new NetworkArgument();
        // Pairs are read as key then value, so an odd count throws on pairs[i + 1] for the last
        // key.
        for (int i = 0; i < pairs.Length; i += 2) args.AddParam(pairs[i], pairs[i + 1]);
        object reply = null, error = null;
        NetworkHandler.Instance.Request(id, args, (msgId, msg) => reply = msg, (msgId, err) => error = err);
        // The stopwatch caps the frame loop below at 10 seconds of wall clock, each frame
        // advancing 0.02 s, while the request's callbacks fill reply or error.
        var clock = Stopwatch.StartNew();
        while (reply == null && error == null && clock.Elapsed.TotalSeconds < 10) EngineHost.RunFrame(0.02f);
        // On a timeout this returns null, and the caller's cast then yields null, so the first
        // member access throws; a reply of another type fails at the cast.
        return reply ?? error;
    }

    private string Refused(uint id, params string[] pairs)
    {
        // The cookie pair goes first, so callers pass only their own pairs; the error object must
        // be a NetMsg or the cast throws.
        var msg = (NetMsg)Send(id, new[] { "$id", mCookie }.Concat(pairs).ToArray());
        Assert.NotEqual(0, msg.code);
        return msg.msg;
    }

    [Fact]
    public void TheDaysSignInGivesTheFirstDaysDrawOnce()
    {
        // A role that has not signed in shows CLogin as 0.
        Assert.Equal(0, ((RewardData)Send((uint)NetworkCmd.NC_MSG_REWARD_DATA, "$id", mCookie)).data.CLogin);
        var sign = (SignMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_CLOGIN, "$id", mCookie, "id", "1");
        Assert.Equal(0, sign.code);
        AwardItem drawn = Assert.Single(sign.data);
        Assert.Contains(drawn.id, new[] { 10002, 1 });
        Assert.NotNull(sign.cache);
        Assert.Equal("SignInToday", Refused((uint)NetworkCmd.NC_MSG_REWARD_CLOGIN, "id", "1"));
        // The expected CLogin packs the UTC+8 date as year * 10000 + month * 100 + day, the same
        // day the sign-in above was stored under.
        DateTime today = DateTime.UtcNow.AddHours(8);
        Assert.Equal(today.Year * 10000 + today.Month * 100 + today.Day, ((RewardData)Send((uint)NetworkCmd.NC_MSG_REWARD_DATA, "$id", mCookie)).data.CLogin);
    }

    [Fact]
    public void TheOnlineRewardOfTheHourIsGivenOnceAndNoOtherHoursReward()
    {
        // The UTC+8 hour is split into four 6-hour blocks numbered 1 to 4; for example, UTC hour
        // 20 gives (28 % 24) / 6 + 1 = 1.
        int now = (DateTime.UtcNow.Hour + 8) % 24 / 6 + 1;
        var got = (NetMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_ONLINE, "$id", mCookie, "id", now.ToString());
        Assert.Equal(0, got.code);
        Assert.NotNull(got.cache);
        Assert.Equal("RewardReceived", Refused((uint)NetworkCmd.NC_MSG_REWARD_ONLINE, "id", now.ToString()));
        // now % 4 + 1 is always a block other than now, wrapping from 4 to 1, so its reward is not
        // yet due.
        Assert.Equal("RewardNotTime", Refused((uint)NetworkCmd.NC_MSG_REWARD_ONLINE, "id", (now % 4 + 1).ToString()));
    }

    [Fact]
    public void ADynamicMilestoneIsGivenOnceWhenReachedAndRefusedBefore()
    {
        var rows = (DynamicDataMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_ROWS, "$id", mCookie);
        DynamicInfo login = rows.data.Single(d => d._id == "login7");
        Assert.Equal(3, login.item.Count);
        // A new role's login7 record has no claimed keys; after the claim below, key "1" reads 1.
        Assert.Empty(login._val);
        Assert.Equal(0, ((NetMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_FETCH, "$id", mCookie, "id", login._id, "k", "1")).code);
        Assert.Equal("ActiveReceived", Refused((uint)NetworkCmd.NC_MSG_REWARD_FETCH, "id", login._id, "k", "1"));
        // Only the first of login7's three milestones is reached by a new role.
        Assert.Equal("ActiveNotReach", Refused((uint)NetworkCmd.NC_MSG_REWARD_FETCH, "id", login._id, "k", "2"));
        Assert.Equal(1, ((DynamicDataMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_ROWS, "$id", mCookie)).data.Single(d => d._id == "login7")._val["1"]);
    }

    [Fact]
    public void ACarnivalTaskIsGivenOnceWhenDoneAndItsStepFollowsTheClaimedTasks()
    {
        // A step is refused until its tasks are claimed; after task 101 is claimed, step 1 passes
        // and step 2 still fails.
        Assert.Equal("CarnivalNotDone", Refused((uint)NetworkCmd.NC_MSG_CARNIVAL_STEP, "id", "1"));
        Assert.Equal("CarnivalNotDone", Refused((uint)NetworkCmd.NC_MSG_CARNIVAL_TASK, "id", "102"));
        Assert.Equal("CarnivalNotDone", Refused((uint)NetworkCmd.NC_MSG_CARNIVAL_TASK, "id", "201"));
        Assert.Equal(0, ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CARNIVAL_TASK, "$id", mCookie, "id", "101")).code);
        Assert.Equal("CarnivalReceived", Refused((uint)NetworkCmd.NC_MSG_CARNIVAL_TASK, "id", "101"));
        Assert.Equal(0, ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CARNIVAL_STEP, "$id", mCookie, "id", "1")).code);
        Assert.Equal("CarnivalNotDone", Refused((uint)NetworkCmd.NC_MSG_CARNIVAL_STEP, "id", "2"));
    }

    [Fact]
    public void AStoryWishWaitsForItsStage()
    {
        Assert.Equal("WishNotReach", Refused((uint)NetworkCmd.NC_MSG_STORY_WISH, "id", "1"));
    }

    [Fact]
    public void AGoldMineDrawPaysAndDigsOnceAndTheNextWaitsForItsVip()
    {
        var dug = (NetMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_FETCH, "$id", mCookie, "id", "goldmine", "k", "1");
        Assert.Equal(0, dug.code);
        // info_add is read as a string-keyed dictionary, and Convert.ToInt64 accepts whichever
        // numeric type the "zb" value arrives as.
        Assert.Equal(150L, Convert.ToInt64(((System.Collections.Generic.Dictionary<string, object>)dug.cache.info_add)["zb"]));
        Assert.Equal("ActiveReceived", Refused((uint)NetworkCmd.NC_MSG_REWARD_FETCH, "id", "goldmine", "k", "1"));
        Assert.Equal("ActiveNotReach", Refused((uint)NetworkCmd.NC_MSG_REWARD_FETCH, "id", "goldmine", "k", "2"));
    }

    [Fact]
    public void AnExchangeWithNoLimitIsMadeWhileItsPriceIsPaid()
    {
        Assert.Equal(0, ((NetMsg)Send((uint)NetworkCmd.NC_MSG_REWARD_FETCH, "$id", mCookie, "id", "exchange", "k", "2")).code);
        // A new role's items pay for one exchange, so both keys then fail on price rather than on
        // a limit.
        Assert.Equal("NotEnoughItem", Refused((uint)NetworkCmd.NC_MSG_REWARD_FETCH, "id", "exchange", "k", "2"));
        Assert.Equal("NotEnoughItem", Refused((uint)NetworkCmd.NC_MSG_REWARD_FETCH, "id", "exchange", "k", "1"));
    }

    [Fact]
    public void ATrialTierIsGivenOnceItsLoginDaysAreReached()
    {
        Assert.Equal(0, ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CBTAWARD_KING_SUBMIT, "$id", mCookie, "k", "0")).code);
        Assert.Equal("ActiveReceived", Refused((uint)NetworkCmd.NC_MSG_CBTAWARD_KING_SUBMIT, "k", "0"));
        Assert.Equal("ActiveNotReach", Refused((uint)NetworkCmd.NC_MSG_CBTAWARD_KING_SUBMIT, "k", "1"));
    }

    [Fact]
    public void ASpinPaysItsDiamondsAndGivesWhereItLands()
    {
        var spun = (TuranTableMsg)Send((uint)NetworkCmd.NC_MSG_SPIN_SUBMIT, "$id", mCookie, "num", "1");
        Assert.Equal(0, spun.code);
        // A one-spin reply holds a single landing index between 0 and 11.
        Assert.InRange(Assert.Single(spun.data), 0, 11);
        Assert.NotNull(spun.cache);
        Assert.Equal("NotEnoughItem", Refused((uint)NetworkCmd.NC_MSG_SPIN_SUBMIT, "num", "10"));
    }

    [Fact]
    public void TheVipDailyGiftIsGivenOnceADay()
    {
        var got = (NetMsg)Send((uint)NetworkCmd.NC_MSG_ACTIVE_VIPDAY, "$id", mCookie);
        Assert.Equal(0, got.code);
        Assert.NotNull(got.cache);
        // With no pairs of its own, the request carries only the cookie.
        Assert.Equal("VipAwardReceived", Refused((uint)NetworkCmd.NC_MSG_ACTIVE_VIPDAY));
    }
}
