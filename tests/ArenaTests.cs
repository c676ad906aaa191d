// The arena, ladder and ranking jobs through the program's own requests against the server
// stand-in: a ranking lists the server's roles by its value, highest first, with the player's place;
// the arena's state is the role's own, unranked before its first fight, and its board lists the roles;
// a fight's result moves the arena score, the ladder place and the duel's round.
using System.Collections.Generic;
using System.Diagnostics;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;
using static Requests;

public class ArenaTests : IClassFixture<ServerStandIn>
{
    public ArenaTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    [Fact]
    public void RankingListsTheRolesByLevelWithThePlayersPlace()
    {
        var uid = NewRole("Ranked");
        var reply = (ChallengersMsg)Send((uint)NetworkCmd.NC_MSG_DATA_RANK, false, "$id", GameInfo.Cookie, "key", "userlv", "start", "0", "end", "19");
        Assert.Equal("Veteran", reply.data.rows[0].name);
        Assert.Equal(30, reply.data.rows[0].val);
        for (int i = 0; i < reply.data.rows.Count; i++) Assert.Equal(i, reply.data.rows[i].sort);
        Assert.Equal(reply.data.rows.FindIndex(r => r.uid == uid), reply.data.sort);
        Assert.True(reply.data.sort > 0);
    }

    [Fact]
    public void ArenaStateIsTheRolesOwnAndItsBoardListsTheRoles()
    {
        var uid = NewRole("Arena");
        var state = (ArenaMsgInfoRoot)Send((uint)NetworkCmd.NC_MSG_ARENA_INFO, false, "$id", GameInfo.Cookie);
        Assert.Equal(0, state.data.B11.rank);
        Assert.Equal(0, state.data.reward);
        var board = (ChallengersMsg)Send((uint)NetworkCmd.NC_MSG_DATA_RANK, false, "$id", GameInfo.Cookie, "key", "arena1", "start", "0", "end", "20");
        Assert.Contains(board.data.rows, r => r.uid == uid && r.val == 0);
    }

    [Fact]
    public void ArenaRobotFightMovesTheScoreAndRankByItsResult()
    {
        var uid = NewRole("Fighter");
        var lost = (ArenaMsgReportRoot)Send((uint)NetworkCmd.NC_MSG_ARENA_ROBOT, false, "$id", GameInfo.Cookie, "logs", "{\"star\":0,\"time\":30}");
        Assert.Equal(0, lost.data.team[0][0].result);
        Assert.True(lost.data.team[1][0].result > lost.data.team[1][0].rate);
        var won = (ArenaMsgReportRoot)Send((uint)NetworkCmd.NC_MSG_ARENA_ROBOT, false, "$id", GameInfo.Cookie, "logs", "{\"star\":1,\"time\":30}");
        Assert.Equal(uid, won.data.team[0][0].uid);
        Assert.True(won.data.team[0][0].result > won.data.team[0][0].rate);
        var state = (ArenaMsgInfoRoot)Send((uint)NetworkCmd.NC_MSG_ARENA_INFO, false, "$id", GameInfo.Cookie);
        Assert.Equal(won.data.team[0][0].result * 10, state.data.B11.score);
        Assert.Equal(1, state.data.B11.rank);
    }

    // The ladder: a new role stands below the older roles; a won challenge takes the place of the one
    // above, and with the day's one challenge used the next is refused.
    [Fact]
    public void LadderWinTakesThePlaceAboveAndChallengesAreCountedAndRefused()
    {
        var uid = NewRole("Climber");
        var state = (OfflinePvpStateMsg)Send((uint)NetworkCmd.NC_MSG_OFFLINE_PVP_STATE, false, "$id", GameInfo.Cookie);
        var target = state.data.player[state.data.player.Count - 1];
        Assert.True(target.sort < state.data.baseSort);
        var start = (NetMsg)Send((uint)NetworkCmd.NC_MSG_OFFLINE_PVP_FIGHT, false, "$id", GameInfo.Cookie, "userid", target.uid);
        Assert.Equal(1, start.cache.record["dayladder"]);
        Send((uint)NetworkCmd.NC_MSG_OFFLINE_PVP_RESULT, false, "$id", GameInfo.Cookie, "logs", "{\"star\":1}");
        var after = (OfflinePvpStateMsg)Send((uint)NetworkCmd.NC_MSG_OFFLINE_PVP_STATE, false, "$id", GameInfo.Cookie);
        Assert.Equal(target.sort, after.data.baseSort);
        Assert.Equal(1, after.data.logs[0].win);
        var board = (ChallengersMsg)Send((uint)NetworkCmd.NC_MSG_DATA_RANK, false, "$id", GameInfo.Cookie, "key", "ladder0", "start", "0", "end", "19");
        Assert.Equal(after.data.baseSort, board.data.sort);
        Assert.Equal(uid, board.data.rows[board.data.sort].uid);
        var refused = (NetMsg)Send((uint)NetworkCmd.NC_MSG_OFFLINE_PVP_FIGHT, true, "$id", GameInfo.Cookie, "userid", after.data.player[0].uid);
        Assert.Equal("ChallangeTimesReachTop", refused.msg);
    }

    // The duels: a round's opponents are its Monster row; a buff is paid once; a round won grants
    // its gold and opens the next round.
    [Fact]
    public void DuelRoundWonGrantsItsItemsAndOpensTheNextRound()
    {
        NewRole("Gladiator");
        var ogre = (JDPlayerMsg)Send((uint)NetworkCmd.NC_MSG_ADVENTURE_JD_PLAYER, false, "$id", GameInfo.Cookie);
        Assert.Equal(new List<int> { 1 }, ogre.data);
        var buff = (NetMsg)Send((uint)NetworkCmd.NC_MSG_ADVENTURE_JD_BUFF, false, "$id", GameInfo.Cookie, "i", "0");
        Assert.Equal(10, System.Convert.ToInt32(buff.cache.info_sub["zb"]));
        Assert.Equal("4052", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_ADVENTURE_JD_BUFF, true, "$id", GameInfo.Cookie, "i", "0")).msg);
        var won = (JDResult)Send((uint)NetworkCmd.NC_MSG_ADVENTURE_JD_RESULT, false, "$id", GameInfo.Cookie, "logs", "{\"star\":1}");
        Assert.Equal(1, won.data.jdNum);
        Assert.Empty(won.data.jdBuff);
        Assert.Equal(new List<int> { 2 }, won.data.jdOgre);
        Assert.Equal(1000, System.Convert.ToInt32(won.cache.info_add["gb"]));
    }

    // The duels' reward box: the last round won leaves its box, whose view plays the box of the
    // round's look idle and, once opened, calls back when its clip is over; the box's items are
    // granted once.
    [Fact]
    public void TheDuelsLastBoxOpensAndGrantsItsItemsOnce()
    {
        NewRole("BoxOpener");
        for (int round = 0; round < 3; round++) Send((uint)NetworkCmd.NC_MSG_ADVENTURE_JD_RESULT, false, "$id", GameInfo.Cookie, "logs", "{\"star\":1}");
        StaticDatar.Release();
        StaticDatar.G.Init(DataStaticTests.ServedData());
        Single<UIHandler>.Instance = new UIHandler();
        KinBoxUnit box = Single<UIHandler>.Instance.GetUnitInstance("KinBoxUnit").GetComponent<KinBoxUnit>();
        box.Init(StaticDatar.G.m_juedou_dic[103].rbox_name - 1);
        Assert.True(box.box_list[0].activeSelf);
        bool opened = false;
        box.Open(() => opened = true);
        Single<TimerMgr>.Instance.Update(0f);
        Assert.True(opened);
        Assert.True(box.eff.activeSelf);
        var granted = (NetMsg)Send((uint)NetworkCmd.NC_MSG_ADVENTURE_JD_BOX, false, "$id", GameInfo.Cookie);
        Assert.Equal(5000, System.Convert.ToInt32(granted.cache.info_add["gb"]));
        Assert.Equal("4052", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_ADVENTURE_JD_BOX, true, "$id", GameInfo.Cookie)).msg);
        Single<UIHandler>.Instance.ReleaseImmediately();
    }

    // The arena's reward boxes: the veteran's (counted since its creation) are claimed once.
    [Fact]
    public void ArenaRewardBoxesAreClaimedOnce()
    {
        GameInfo.Cookie = VeteranCookie();
        var state = (ArenaMsgInfoRoot)Send((uint)NetworkCmd.NC_MSG_ARENA_INFO, false, "$id", GameInfo.Cookie);
        Assert.Equal(5, state.data.reward);
        var claim = (NetMsg)Send((uint)NetworkCmd.NC_MSG_ARENA_REWARD, false, "$id", GameInfo.Cookie);
        Assert.Equal(500, System.Convert.ToInt32(claim.cache.info_add["gb"]));
        Assert.Equal("4052", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_ARENA_REWARD, true, "$id", GameInfo.Cookie)).msg);
    }

    // A 3v3 result's team shows the rows of each result it is given, not those of the first.
    [Fact]
    public void AThreeVsThreeResultsTeamShowsTheRowsOfEachResult()
    {
        StaticDatar.Release();
        StaticDatar.G.Init(DataStaticTests.ServedData());
        JjcTeam team = new GameObject("team").AddComponent<JjcTeam>();
        team.unit = new GameObject("unit");
        team.m_win_label = new GameObject("win").AddComponent<UILabel>();
        team.m_lose_label = new GameObject("lose").AddComponent<UILabel>();
        JjcLine line = team.unit.AddComponent<JjcLine>();
        line.m_name_label = new GameObject("name").AddComponent<UILabel>();
        line.m_server_label = new GameObject("server").AddComponent<UILabel>();
        line.m_level_label = new GameObject("level").AddComponent<UILabel>();
        line.m_head_sprite = new GameObject("head").AddComponent<UISprite>();
        line.m_frame_sprite = new GameObject("frame").AddComponent<UISprite>();
        team.SetInfo(new List<ArenaOverLineInfo> { new ArenaOverLineInfo { name = "First", level = 10, zhiye = 1, head_frame = 0 } }, true);
        team.SetInfo(new List<ArenaOverLineInfo> { new ArenaOverLineInfo { name = "Second", level = 20, zhiye = 2, head_frame = 1 } }, false);
        Assert.Equal("Second", line.m_name_label.text);
        Assert.Equal("20", line.m_level_label.text);
        Assert.Equal("zhiye02", line.m_head_sprite.spriteName);
        Assert.Equal("head_frame_1", line.m_frame_sprite.spriteName);
    }
}
