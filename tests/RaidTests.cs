// The union's raids through the program's own requests against the server stand-in: the leader opens a
// chapter for its union points, which a member may not; a fight's report takes its damage off the
// boss, a boss killed moves the raid on and puts the stage's items into the union's loot, and the
// damage record names the union; a bid on the loot is paid in DKP and must pass the last bid. A point
// war fight between members of two unions, queued over the battle connection, is settled once, its
// winner's union ranked on the point by its points, whose rewards are granted once.
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using ElnoDor;
using GameCore;
using NetworkFrame;
using Xunit;
using static Requests;

public class RaidTests : IClassFixture<ServerStandIn>
{
    public RaidTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    /// <summary>
    /// The member's uid is cached in a static, so the union is built only once for all tests,
    /// whatever order they run in.
    /// </summary>
    static string member;

    // The veteran's union with a member, its first chapter opened by the veteran.
    static string Opened()
    {
        // Later calls return at once, so the caller's own CheckIn decides which cookie is used.
        if (member != null) return member;
        CheckIn("veteran", "vet1234");
        // CheckIn stores the role's cookie in GameInfo.Cookie, which every "$id" param sends
        // afterwards.
        int club = ((UnionCreateMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_CREATE, false, "$id", GameInfo.Cookie, "name", "Raiders", "icon", "1")).data.id;
        // Before the pray, the open is refused; after the pray with id 3 it succeeds, and the
        // union's point then reads 0.
        Assert.Equal("NotEnoughItem", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_OPEN, true, "$id", GameInfo.Cookie, "cid", "1", "reset", "0")).msg);
        Send((uint)NetworkCmd.NC_MSG_CLUB_AWARD_PRAY, false, "$id", GameInfo.Cookie, "id", "3");
        var raid = ((RaidOpenMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_OPEN, false, "$id", GameInfo.Cookie, "cid", "1", "reset", "0")).data;
        // The chapter starts at stage 1 with the boss at 60 hp.
        Assert.Equal((1, 60), (raid.gkid, raid.hp));
        Assert.Equal(0, ((UnionMainMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_DATA, false, "$id", GameInfo.Cookie, "id", club.ToString())).data.point);

        Send((uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER, false, "username", "raider", "password", "secret");
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, false, "username", "raider", "password", "secret");
        string uid = ((CreateMsg)Send((uint)NetworkCmd.NC_MSG_CREATE, false, "oid", token.data.oid, "token", token.data.token, "name", "raider", "zhiye", "1")).data._id;
        CheckIn("raider", "secret", uid);
        // The new role applies while it is checked in; the leader then accepts the application
        // with accept "1" under its own cookie.
        Send((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYCREATE, false, "$id", GameInfo.Cookie, "id", club.ToString());
        CheckIn("veteran", "vet1234");
        Send((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYREMOVE, false, "$id", GameInfo.Cookie, "userid", uid, "accept", "1");
        return member = uid;
    }

    // A solo fight of the stage as FightCenter.QuitFight reports it, with the damage of one skill.
    static RaidResultData Fight(int gkid, int damage)
    {
        // The fight must be started before its result is sent.
        Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_START, false, "$id", GameInfo.Cookie, "gkid", gkid.ToString(), "multi", "0");
        var hurt = new FsDamageInfo { id = 2, damage = damage };
        // One player, one skill and one damage entry of id 2 carry the whole damage of the report.
        var report = new FightReport { player_list = { new FrPlayerInfo { skill_list = { new FrSkillInfo { damage_list = { hurt } } } } } };
        var logs = ValneLix.JsonMapper.Instance.ToJson(new RiskCommitInfo { time = 30, report = report });
        return ((RaidResultMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_RESULT, false, "$id", GameInfo.Cookie, "gkid", gkid.ToString(), "logs", logs)).data;
    }

    [Fact]
    public void TheLeaderOpensAChapterForTheUnionsPointsAndAMemberMayNot()
    {
        CheckIn("raider", "secret", Opened());
        Assert.Equal("NoRight", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_OPEN, true, "$id", GameInfo.Cookie, "cid", "1", "reset", "0")).msg);
    }

    /// <summary>
    /// Cached like member, so the boss is killed only once across the tests.
    /// </summary>
    static List<RaidItem> loot;

    static List<RaidItem> Killed()
    {
        if (loot != null) return loot;
        // The veteran is checked in first, because Opened returns early once cached and leaves
        // whichever cookie was current.
        CheckIn("veteran", "vet1234");
        Opened();
        // 25 damage takes the boss from 60 to 35 hp; it is still alive, so there is no loot.
        var first = Fight(1, 25);
        Assert.Equal((1, 35), (first.raid.gkid, first.raid.hp));
        Assert.Empty(first.loot);
        // The same role starting the same stage again is refused.
        Assert.Equal("RaidTimesLimit", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_START, true, "$id", GameInfo.Cookie, "gkid", "1", "multi", "0")).msg);
        CheckIn("raider", "secret", member);
        // The raider's 500 exceeds the 35 hp left, so the boss dies and the raid moves on to stage
        // 2 at 60 hp.
        var kill = Fight(1, 500);
        Assert.Equal((2, 60), (kill.raid.gkid, kill.raid.hp));
        return loot = kill.loot;
    }

    [Fact]
    public void AFightTakesItsDamageOffTheBossAndAKillGivesTheStagesLoot()
    {
        var lot = Killed().Single();
        Assert.Equal(3, lot.item);
        // stamped with the server's day, the one on which ClubAuctionPage lists it
        Assert.Equal(Single<ServerTime>.Instance.GetLongDayIndex(Single<ServerTime>.Instance.ConvertFromTimestamp(lot.time)).ToString(), lot.day);
        var record = ((RaidRecordMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_RECORD, false, "$id", GameInfo.Cookie, "gkid", "1")).data;
        // The union's kill is recorded as 35 damage, the hp that was left, not the 500 that was
        // sent.
        Assert.Equal(("Raiders", 35), (record.first.name, record.first.dmg));
        Assert.Equal(35, record.most.dmg);
        // The union's data shows chapter "1" standing at stage 2 after the kill.
        Assert.Equal(2, ((UnionMainMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_DATA, false, "$id", GameInfo.Cookie)).data.raid["1"].gkid);
    }

    [Fact]
    public void ABidIsPaidInDkpAndMustPassTheLastBid()
    {
        // Killed returns the cached lot, so both tests bid on the same one.
        string key = Killed().Single()._id;
        CheckIn("raider", "secret", member);
        // A bid of 5 is below what the lot takes and is refused.
        Assert.Equal("BidTooLow", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_LOOTRAISE, true, "$id", GameInfo.Cookie, "key", key, "value", "5")).msg);
        Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_LOOTRAISE, false, "$id", GameInfo.Cookie, "key", key, "value", "20");
        // The accepted bid of 20 leaves the raider 15 DKP.
        Assert.Equal(15, ((IntMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_DKP_INFO, false, "$id", GameInfo.Cookie)).data);
        CheckIn("veteran", "vet1234");
        // A bid equal to the last bid is refused; only 25, which passes it, goes through.
        Assert.Equal("BidTooLow", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_LOOTRAISE, true, "$id", GameInfo.Cookie, "key", key, "value", "20")).msg);
        Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_LOOTRAISE, false, "$id", GameInfo.Cookie, "key", key, "value", "25");
        var lot = ((LootMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_LOOTDATA, false, "$id", GameInfo.Cookie)).data.Single();
        // The veteran's own bid is 25, two bids have been made in all, and the veteran leads at
        // 25.
        Assert.Equal((25, 2, "Veteran", 25), (lot.auction.my, lot.auction.all, lot.dealer.name, lot.dealer.price));
        Assert.Equal("Veteran", ((LootLogMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_LOOTLOG, false, "$id", GameInfo.Cookie, "page", "1")).data.rows.Single().dealer.name);
    }

    [Fact]
    public void ThePointWarReadsTheRolesStandingAndRanksNoUnionWithoutPoints()
    {
        CheckIn("raider", "secret", Opened());
        var war = ((ClubArenaDataMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_ARENA_DATA, false, "$id", GameInfo.Cookie)).data;
        // The raider has no standing yet, and ranking point 1 lists no union.
        Assert.Equal((0, 0, 0), (war.data.point, war.data.streak, war.data.reward));
        Assert.Empty(war.log);
        Assert.Empty(((ClubArenaSortMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_ARENA_SORT, false, "$id", GameInfo.Cookie, "point", "1", "start", "0", "end", "20")).data.rows);
    }

    [Fact]
    public void APointWarFightBetweenTwoUnionsIsSettledOnceAndItsWinnersUnionRankedAndRewardedOnce()
    {
        string raider = Opened();
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, false, "username", "veteran", "password", "vet1234");
        // The veteran's account also holds a role named Knight, which founds the second union.
        var listed = ((ServerListMsg)Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, false, "sid", "1", "oid", token.data.oid)).data;
        string knight = listed.First(r => r.name == "Knight")._id;
        CheckIn("veteran", "vet1234", knight);
        uint knights = (uint)((UnionCreateMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_CREATE, false, "$id", GameInfo.Cookie, "name", "Knights", "icon", "1")).data.id;
        // CheckIn returns the role's data, which includes the raider's union id.
        uint raiders = (uint)CheckIn("raider", "secret", raider).club.id;
        using NetworkStream a = TeamTests.Connect(), b = TeamTests.Connect();
        // Three queue requests are sent: the raider under Knights gets status 0, while the raider
        // under its own union and the knight under Knights each get status 2.
        foreach (var (s, uid, club, status) in new[] { (a, raider, knights, 0), (a, raider, raiders, 2), (b, knight, knights, 2) })
        {
            TeamTests.Write(s, SocketMsgType.SINGLE_QUEUE_REQ, new Message_SINGLE_QUEUE_REQ { gkid = 1, clubid = club, player = new Player { playerid = uid, name = uid } });
            Assert.Equal(((int)SocketMsgType.SINGLE_QUEUE_RESP, status), TeamTests.Head(s));
        }
        // Waits on the raider's connection for the room notice that carries the fight id used by
        // the reports below.
        var told = TeamTests.Notice(TeamTests.Until(a, SocketMsgType.ROOM_NOTIFIER_RESP, 2));
        var (fa, _, room) = TeamTests.Fight(told, raider, knight);
        // A report sent before the fight has ended is refused.
        Assert.Equal("OpError", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_ARENA_REPORT, true, "$id", GameInfo.Cookie, "key", told.fightid, "logs", "{\"star\":1}")).msg);
        TeamTests.Write(fa, SocketMsgType.SYS_FIGHT_REQ, new EFight.Message_SYS_FIGHT_REQ { msg = (int)DriveMsgType.GAME_OVER + "|0" });
        // Waits for the fight's end to be processed before the winner reports.
        TeamTests.Until(fa, SocketMsgType.PROCESS_FIGHT_RESP, 1);
        CheckIn("veteran", "vet1234", knight);
        var report = ((ClubPointMsgReportRoot)Send((uint)NetworkCmd.NC_MSG_CLUB_ARENA_REPORT, false, "$id", GameInfo.Cookie, "key", told.fightid, "logs", "{\"star\":1}")).data;
        // The report is settled with the knight on team 1 winning with result 1 and the raider on
        // team 0 losing with result 0.
        Assert.Equal((1, knight, 0, 1, 0), (report.stat, report.team[1][0].uid, report.team[1][0].rate, report.team[1][0].result, report.team[0][0].result));
        // A second report of the same fight is refused, because it is settled only once.
        Assert.Equal("OpError", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_ARENA_REPORT, true, "$id", GameInfo.Cookie, "key", told.fightid, "logs", "{\"star\":1}")).msg);
        // The winner's union is the only one ranked, with its 1 point.
        Assert.Equal(("Knights", 1), ((ClubArenaSortMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_ARENA_SORT, false, "$id", GameInfo.Cookie, "point", "1", "start", "0", "end", "20")).data.rows.Select(r => (r.name, r.val)).Single());
        Assert.Equal("RewardNotExist", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_ARENA_DAY_AWARD, true, "$id", GameInfo.Cookie, "id", "2")).msg);
        // the winner's one point reaches the lowest award row, which the point fight page offers
        MainPageTests.LoadStaticData();
        // UnionPointFightPage reads the union's point war data from the UnionInfo singleton, so
        // the data is fetched and stored there first.
        Single<UnionInfo>.Instance.clubPointData = ((ClubArenaDataMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_ARENA_DATA, false, "$id", GameInfo.Cookie)).data;
        Assert.True(UnionPointFightPage.CanReceive);
        // Each reward is granted on the first request and refused as already received on the
        // second.
        foreach (var (id, reward) in new[] { ("1", (uint)NetworkCmd.NC_MSG_CLUB_ARENA_DAY_AWARD), ("1", (uint)NetworkCmd.NC_MSG_CLUB_ARENA_AWARD) })
        {
            Send(reward, false, "$id", GameInfo.Cookie, "id", id);
            Assert.Equal("RewardReceived", ((NetMsg)Send(reward, true, "$id", GameInfo.Cookie, "id", id)).msg);
        }
        CheckIn("raider", "secret", raider);
        // The loser can still read the settled report.
        Assert.Equal(1, ((ClubPointMsgReportRoot)Send((uint)NetworkCmd.NC_MSG_CLUB_ARENA_REPORT, false, "$id", GameInfo.Cookie, "key", told.fightid, "logs", "{\"star\":1}")).data.stat);
        // CheckIn picks the role entered last, so checking in as Veteran again leaves later
        // check-ins on that role and not on Knight.
        CheckIn("veteran", "vet1234", listed.First(r => r.name == "Veteran")._id);
    }
}
