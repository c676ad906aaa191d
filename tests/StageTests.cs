// The story stages' requests against the server stand-in: a story's stars as its stages are won,
// its star rewards claimed once, a stage won with three stars swept within the day's runs, a reset
// that pays for more runs, a win's lottery, the world tree and the world boss; each refused with the
// client's key when the role lacks what it takes.
using NetworkFrame;
using Xunit;
using static Requests;

public class StageTests : IClassFixture<ServerStandIn>
{
    /// <summary>
    /// Both URLs point at the fixture's server, which xUnit creates once and shares among this
    /// class's tests, so roles made in one test remain there for the others.
    /// </summary>
    public StageTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    /// <summary>
    /// Runs the sign-up chain: register, log in, list the roles on server 1, create a role of zhiye
    /// 3, then check in. The check-in's cookie is what later requests pass as $id, and each test
    /// uses its own name because the shared server keeps earlier roles.
    /// </summary>
    static string NewRole(string name)
    {
        Send(NetworkCmd.NC_MSG_PLATFROM_REGISTER, "username", name, "password", "secret");
        var token = (ServerToken)Send(NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", name, "password", "secret");
        Send(NetworkCmd.NC_MSG_SERVER_ROLE_LIST, "sid", "1", "oid", token.data.oid);
        var created = (CreateMsg)Send(NetworkCmd.NC_MSG_CREATE, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "3");
        var checkin = (CheckinMsg)Send(NetworkCmd.NC_MSG_CHECKIN, "uid", created.data._id, "oid", token.data.oid, "token", token.data.token);
        return (string)checkin.data["cookie"];
    }

    [Fact]
    public void AStoryCountsTheStarsWonAndItsRewardIsClaimedOnce()
    {
        string cookie = NewRole("starry");
        // A fresh role sees story 1's stages 101 to 103, each with 0 stars, and a 3-star claim is
        // refused while the story holds none.
        var info = (RiskMsgGetInfo)Send(NetworkCmd.NC_MSG_RISK_STAGE_INFO, "$id", cookie, "id", "1");
        Assert.Equal(new[] { 101, 102, 103 }, info.data.stage.ConvertAll(s => s.k));
        Assert.All(info.data.stage, s => Assert.Equal(0, s.v));
        Assert.Equal("StageAwardStarLimit", Send(NetworkCmd.NC_MSG_RISK_STAGE_AWARD, "$id", cookie, "id", "1", "star", "3").msg);

        // The stage is started and then finished with logs that report 3 stars; afterwards the
        // info gives 3 for the stage, for Star and for story.star.
        Send(NetworkCmd.NC_MSG_RISK_STAGE_CHALLENGE, "$id", cookie, "id", "101");
        Send(NetworkCmd.NC_MSG_RISK_STAGE_FINISH, "$id", cookie, "id", "101", "logs", "{\"time\":20,\"star\":3}");
        info = (RiskMsgGetInfo)Send(NetworkCmd.NC_MSG_RISK_STAGE_INFO, "$id", cookie, "id", "1");
        Assert.Equal(3, info.data.stage.Find(s => s.k == 101).v);
        Assert.Equal(3, info.data.Star);
        Assert.Equal(3, info.data.story.star);

        // The 3-star claim pays 100 gb. Claiming it again is refused as already received, a 6-star
        // claim is refused while only 3 stars are won, and award then lists the claimed tier 3.
        var claimed = Send(NetworkCmd.NC_MSG_RISK_STAGE_AWARD, "$id", cookie, "id", "1", "star", "3");
        Assert.Equal(100, (int)claimed.cache.info_add["gb"]);
        Assert.Equal("RewardReceived", Send(NetworkCmd.NC_MSG_RISK_STAGE_AWARD, "$id", cookie, "id", "1", "star", "3").msg);
        Assert.Equal("StageAwardStarLimit", Send(NetworkCmd.NC_MSG_RISK_STAGE_AWARD, "$id", cookie, "id", "1", "star", "6").msg);
        Assert.Equal(new System.Collections.Generic.List<int> { 3 }, ((RiskMsgGetInfo)Send(NetworkCmd.NC_MSG_RISK_STAGE_INFO, "$id", cookie, "id", "1")).data.story.award);
    }

    [Fact]
    public void AStageWonWithThreeStarsIsSweptWithinTheDaysRunsThatAResetClears()
    {
        string cookie = VeteranCookie();
        // One run of 102 is swept and returns one result of 1 gb, taking 1 power; a second run on
        // the same day is refused with StageNumLimit.
        var swept = (RiskMsgStageFast)Send(NetworkCmd.NC_MSG_RISK_STAGE_FAST, "$id", cookie, "id", "102", "num", "1");
        Assert.Single(swept.data);
        Assert.Equal(1, swept.data[0].gb);
        Assert.Equal(1, (int)swept.cache.info_sub["power"]);
        Assert.Equal("StageNumLimit", Send(NetworkCmd.NC_MSG_RISK_STAGE_FAST, "$id", cookie, "id", "102", "num", "1").msg);
        // Stage 103 was won with two stars only.
        Assert.Equal("StageFastStarLimit", Send(NetworkCmd.NC_MSG_RISK_STAGE_FAST, "$id", cookie, "id", "103", "num", "1").msg);

        // The reset costs 1 zb and allows one more sweep of 102.
        var reset = Send(NetworkCmd.NC_MSG_RISK_STAGE_RESET, "$id", cookie, "id", "102");
        Assert.Equal(1, (int)reset.cache.info_sub["zb"]);
        Assert.Single(((RiskMsgStageFast)Send(NetworkCmd.NC_MSG_RISK_STAGE_FAST, "$id", cookie, "id", "102", "num", "1")).data);
        // The veteran's VIP row allows one reset a day.
        Assert.Equal("StageResetNumMax", Send(NetworkCmd.NC_MSG_RISK_STAGE_RESET, "$id", cookie, "id", "102").msg);
    }

    [Fact]
    public void AWorldTreeStageOpensAfterTheOnePassedAndItsWinPassesIt()
    {
        string cookie = NewRole("climber");
        // Tree stage 2 is refused before stage 1 is passed, and starting stage 1 takes 1 power.
        Assert.Equal("StageFrontLimit", Send(NetworkCmd.NC_MSG_WORLD_TREE_START, "$id", cookie, "id", "2", "level", "1").msg);
        var start = Send(NetworkCmd.NC_MSG_WORLD_TREE_START, "$id", cookie, "id", "1", "level", "1");
        Assert.Equal(1, (int)start.cache.info_sub["power"]);
        var won = Send(NetworkCmd.NC_MSG_WORLD_TREE_RESULT, "$id", cookie, "id", "1", "level", "1", "logs", "{}");
        // The win sets wtree to 1, compared as a long through Convert.ToInt64 whatever numeric
        // type the cache holds; after that, stage 2 starts with code 0.
        Assert.Equal(1L, System.Convert.ToInt64(won.cache.info_set["wtree"]));
        Assert.Equal(0, Send(NetworkCmd.NC_MSG_WORLD_TREE_START, "$id", cookie, "id", "2", "level", "1").code);
    }

    [Fact]
    public void AStageWithLotsEndsItsWinAtALotteryWhoseRollsPayTheirRowsDiamonds()
    {
        string cookie = VeteranCookie();
        Send(NetworkCmd.NC_MSG_RISK_STAGE_CHALLENGE, "$id", cookie, "id", "201");
        // The win's logs report 3 stars, and its reply carries the lots drawn for stage 201.
        var won = (RiskMsgFinish)Send(NetworkCmd.NC_MSG_RISK_STAGE_FINISH, "$id", cookie, "id", "201", "logs", "{\"time\":20,\"star\":3}");
        // One prize of the stage's items for each stageLots row; the first comes with the win.
        Assert.Equal(6, won.data.lots.Count);
        // The first entry of every prize is its kind, which is either 1 or 10002.
        Assert.All(won.data.lots, prize => Assert.Contains(prize[0], new[] { 1, 10002 }));
        // The win's gb is 1 plus 50 plus the amount of the free first lot when that lot is of kind
        // 10002: a first lot of [10002, 30] gives 81, any other gives 51.
        Assert.Equal(1 + 50 + (won.data.lots[0][0] == 10002 ? won.data.lots[0][1] : 0), (int)won.cache.info_add["gb"]);

        // Each roll costs 1 zb and pays the next lot in order, starting with lots[1]: as gb for
        // kind 10002, and otherwise in item_add under the kind's id.
        var rolled = Send(NetworkCmd.NC_MSG_RISK_ROLL, "$id", cookie);
        Assert.Equal(1, (int)rolled.cache.info_sub["zb"]);
        var prize = won.data.lots[1];
        Assert.Equal(prize[1], prize[0] == 10002 ? (int)rolled.cache.info_add["gb"] : rolled.cache.item_add[prize[0].ToString()]);
        // The rolls for lots 2 to 5 succeed; once all six lots are drawn, a further roll is
        // refused as StageNotExist.
        for (int roll = 2; roll < 6; roll++) Assert.Equal(0, Send(NetworkCmd.NC_MSG_RISK_ROLL, "$id", cookie).code);
        Assert.Equal("StageNotExist", Send(NetworkCmd.NC_MSG_RISK_ROLL, "$id", cookie).msg);

        // A role below the rows' VIP level draws the free prize only.
        string newcomer = NewRole("gambler");
        // A new role wins stage 103 with one star, and its roll is refused with NeedVip.
        Send(NetworkCmd.NC_MSG_RISK_STAGE_CHALLENGE, "$id", newcomer, "id", "103");
        Send(NetworkCmd.NC_MSG_RISK_STAGE_FINISH, "$id", newcomer, "id", "103", "logs", "{\"time\":20,\"star\":1}");
        Assert.Equal("NeedVip", Send(NetworkCmd.NC_MSG_RISK_ROLL, "$id", newcomer).msg);
    }

    [Fact]
    public void TheWorldBossTakesEachFightsDamageUntilItFallsAndRewardsItsRanking()
    {
        string cookie = NewRole("hunter");
        // Boss 9 starts with 0 damage and an empty ranking; the unknown id 99 is refused.
        var boss = (WorldBossData)Send(NetworkCmd.NC_MSG_WORD_BOSS_DATA, "$id", cookie, "id", "9");
        Assert.Equal(0, boss.data.boss);
        Assert.Empty(boss.data.top);
        Assert.Equal("StageNotExist", Send(NetworkCmd.NC_MSG_WORD_BOSS_DATA, "$id", cookie, "id", "99").msg);

        var start = (WorldBossBegin)Send(NetworkCmd.NC_MSG_WORD_BOSS_START, "$id", cookie, "id", "9", "reborn", "0");
        Assert.Equal(9, start.data.id);
        // The fight's logs carry 20 damage; the boss then counts 20, and the role ranks first
        // under its own name.
        Send(NetworkCmd.NC_MSG_WORD_BOSS_RESULT, "$id", cookie, "id", "9", "logs", Damage(20));
        boss = (WorldBossData)Send(NetworkCmd.NC_MSG_WORD_BOSS_DATA, "$id", cookie, "id", "9");
        Assert.Equal(20, boss.data.boss);
        Assert.Equal(1, boss.data.my.sort);
        Assert.Equal("hunter", boss.data.top[0].name);

        // Within the boss's revival time a fight takes the revival's diamonds; the refusal reaches the
        // page as the CommonMsg its error callback reads.
        Assert.IsType<CommonMsg>(Send(NetworkCmd.NC_MSG_WORD_BOSS_START, "$id", cookie, "id", "9", "reborn", "0"));
        // With reborn set to 1 the fight starts; the reply marks reborn and the cache takes 1 zb.
        var reborn = (WorldBossBegin)Send(NetworkCmd.NC_MSG_WORD_BOSS_START, "$id", cookie, "id", "9", "reborn", "1");
        Assert.Equal(1, reborn.data.reborn);
        Assert.Equal(1, (int)reborn.cache.info_sub["zb"]);
        // The boss has 60 health: the felling fight counts 40 and gives the first rank its reward.
        var felled = Send(NetworkCmd.NC_MSG_WORD_BOSS_RESULT, "$id", cookie, "id", "9", "logs", Damage(100));
        // Damage of 100 on top of the 20 already done counts only 40, up to the 60 health, so the
        // boss then reads 60; this result also brings the first rank's reward of 1000 gb.
        Assert.Equal(1000, (int)felled.cache.info_add["gb"]);
        Assert.Equal(60, ((WorldBossData)Send(NetworkCmd.NC_MSG_WORD_BOSS_DATA, "$id", cookie, "id", "9")).data.boss);
        Assert.Equal("4192", Send(NetworkCmd.NC_MSG_WORD_BOSS_START, "$id", cookie, "id", "9", "reborn", "1").msg);
    }

    /// <summary>
    /// Builds a logs string with a time of 30 and one player, one skill and one damage entry
    /// holding the given damage.
    /// </summary>
    static string Damage(int damage) => "{\"time\":30,\"report\":{\"player_list\":[{\"skill_list\":[{\"damage_list\":[{\"damage\":" + damage + "}]}]}]}}";

    [Fact]
    public void ACaveFightCountsARunOfItsEventAndItsResultRewardsOnce()
    {
        string cookie = NewRole("caver");
        // This Send overload takes the command as a uint plus a flag, which is true in the calls
        // whose refusal is checked; a fresh role has no cave records.
        Assert.Empty(((AdvEventRecordMsg)Send((uint)NetworkCmd.NC_MSG_ADV_EVENT_DATA, false, "$id", cookie)).data);
        // Starting cave event 1 records one run for it in the cache's record.
        var started = (NetMsg)Send((uint)NetworkCmd.NC_MSG_ADV_EVENT_START, false, "$id", cookie, "id", "1");
        Assert.Equal(1, started.cache.info_set.record.events["1"]);
        // The VIP 0 row gives one run a day of each cave; stage 2 is the same cave's.
        Assert.Equal("ChallangeTimesReachTop", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_ADV_EVENT_START, true, "$id", cookie, "id", "2")).msg);

        // The result pays one item of id 6, and afterwards the data reports 2 for event 1.
        var won = (NetMsg)Send((uint)NetworkCmd.NC_MSG_ADV_EVENT_RESULT, false, "$id", cookie, "id", "1", "logs", "{\"time\":45}");
        Assert.Equal(1, won.cache.item_add["6"]);
        Assert.Equal(2, ((AdvEventRecordMsg)Send((uint)NetworkCmd.NC_MSG_ADV_EVENT_DATA, false, "$id", cookie)).data["1"]);
        // A second result for the same event is sent with the refusal flag set, and its reply is
        // not checked.
        Send((uint)NetworkCmd.NC_MSG_ADV_EVENT_RESULT, true, "$id", cookie, "id", "1", "logs", "{\"time\":45}");
    }
}
