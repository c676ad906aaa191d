// The team board through the program's own requests against the server stand-in: the veteran posts
// its raid room, a new role of its server lists it by type and stage and checks it before joining, and
// the room taken down is gone; a room of no room type or stage is refused, a full one fails its check.
// Over the battle connection, a room opened by one player is joined by others as its members hear,
// until its three places are taken; a member whose connection closes leaves it. A raid room's leader
// (not a member) starts its fight, whose members hear each other's messages to its end; two players
// queued for a battlefield are matched on opposite sides, the fight's end follows its game over by a
// moment, and each one's result is rewarded once; two 3v3 arena rooms wait for each other, and their
// fight's first report moves both sides' scores once.
using System.IO;
using System.Linq;
using System.Net.Sockets;
using ElnoDor;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;
using static Requests;

public class TeamTests : IClassFixture<ServerStandIn>
{
    /// <summary>
    /// Both URLs point at the fixture's server, which is shared by this class's tests, so roles and
    /// posted rooms persist from one test to the next.
    /// </summary>
    public TeamTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    /// <summary>
    /// Signs a role up without the role-list step: register, log in, create a role of zhiye 1 and
    /// check in, then return the check-in cookie; each call passes false as the flag because none
    /// of them is expected to be refused.
    /// </summary>
    static string Role(string name)
    {
        Send((uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER, false, "username", name, "password", "secret");
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, false, "username", name, "password", "secret");
        var role = (CreateMsg)Send((uint)NetworkCmd.NC_MSG_CREATE, false, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1");
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, false, "uid", role.data._id, "oid", token.data.oid, "token", token.data.token);
        return (string)checkin.data["cookie"];
    }

    /// <summary>
    /// Asks whether a posted room can still be taken; the reply's data is the string "true" or
    /// "false".
    /// </summary>
    static string Check(string cookie, string tuid) => ((CommonMsg)Send((uint)NetworkCmd.NC_MSG_ROOM_CHECK, false, "$id", cookie, "tuid", tuid)).data;

    [Fact]
    public void ARoomPostedIsListedCheckedAndTakenDown()
    {
        string veteran = VeteranCookie();
        Send((uint)NetworkCmd.NC_MSG_ROOM_ADD, false, "$id", veteran, "room", "7", "type", "1", "gkid", "2", "num", "1");
        string squire = Role("squire");
        // Filtered by type 1 and stage 2, the list holds exactly the veteran's room 7, owned by
        // Veteran at level 30; the list for stage 3 is empty.
        var room = ((RoomMsg)Send((uint)NetworkCmd.NC_MSG_ROOM_PAGE, false, "$id", squire, "page", "0", "size", "20", "type", "1", "gkid", "2")).data.rows.Single();
        Assert.Equal(("7", 1, "Veteran", 30), (room.room, room.num, room.owner.name, room.owner.lv));
        Assert.Empty(((RoomMsg)Send((uint)NetworkCmd.NC_MSG_ROOM_PAGE, false, "$id", squire, "page", "0", "size", "20", "type", "1", "gkid", "3")).data.rows);
        // The check passes while the room is up; after the veteran deletes it, the unfiltered list
        // is empty and the check fails.
        Assert.Equal("true", Check(squire, room._id));
        Send((uint)NetworkCmd.NC_MSG_ROOM_DELETE, false, "$id", veteran);
        Assert.Empty(((RoomMsg)Send((uint)NetworkCmd.NC_MSG_ROOM_PAGE, false, "$id", squire, "page", "0", "size", "20")).data.rows);
        Assert.Equal("false", Check(squire, room._id));
    }

    [Fact]
    public void ARoomOfNoStageIsRefusedAndAFullOneFailsItsCheck()
    {
        string veteran = VeteranCookie();
        // Stage 99 and type 4 are both refused with RoomError, and the flag is true for these
        // expected refusals.
        Assert.Equal("RoomError", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_ROOM_ADD, true, "$id", veteran, "room", "7", "type", "1", "gkid", "99", "num", "1")).msg);
        Assert.Equal("RoomError", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_ROOM_ADD, true, "$id", veteran, "room", "7", "type", "4", "gkid", "1", "num", "1")).msg);
        // Room 8, posted with num 3, appears in the list but fails its check.
        Send((uint)NetworkCmd.NC_MSG_ROOM_ADD, false, "$id", veteran, "room", "8", "type", "1", "gkid", "1", "num", "3");
        var room = ((RoomMsg)Send((uint)NetworkCmd.NC_MSG_ROOM_PAGE, false, "$id", veteran, "page", "0", "size", "20")).data.rows.Single();
        Assert.Equal("false", Check(veteran, room._id));
        // Deleting the room keeps it out of the other tests' listings, which expect a single row
        // or none on the shared server.
        Send((uint)NetworkCmd.NC_MSG_ROOM_DELETE, false, "$id", veteran);
    }

    // The board closed before its list arrives leaves no sync waiting to ask for it again.
    [Fact]
    public void TheTeamBoardClosedBeforeItsListArrivesAsksNoMore()
    {
        // Static data from the served rows and a fresh UIHandler are set up before the veteran
        // checks in, so the board page can be built.
        StaticDatar.Release();
        StaticDatar.G.Init(DataStaticTests.ServedData());
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        CheckIn("veteran", "vet1234");
        ui.ShowPage("PageA");
        // PageA sits below the board, so closing the board must return to PageA.
        ui.ShowPage("TeamBoardPage");
        GameObject close = ui.GetPage("TeamBoardPage").transform.Find("OnPageCloseButton").gameObject;
        UICamera.Notify(close, "OnClick", null);
        Assert.Equal("PageA", ui.CurrentPageName);
        // For one real second, engine frames and the TimerMgr run with 10 ms sleeps between them,
        // so the board's list reply has time to arrive after the close; any sync it started would
        // then show as a syncroom timer.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < 1)
        {
            EngineHost.RunFrame(0.02f);
            Single<TimerMgr>.Instance.Update(0.02f);
            System.Threading.Thread.Sleep(10);
        }
        Assert.False(Single<TimerMgr>.Instance.Has("syncroom"));
        ui.ReleaseImmediately();
    }

    internal static NetworkStream Connect()
    {
        // The first server row's pve_queue holds a host and a port joined by a colon, and the room
        // connection opens there.
        var server = ((ServerMsg)Send((uint)NetworkCmd.NC_MSG_SERVER_LIST, false)).data.rows[0].pve_queue.Split(':');
        return Open(server[0], server[1]);
    }

    static NetworkStream Open(string host, string port)
    {
        var s = new TcpClient(host, int.Parse(port)).GetStream();
        // A read that gets nothing throws after 10 s, so a missing frame fails the test instead of
        // hanging it.
        s.ReadTimeout = 10000;
        return s;
    }

    internal static void Write(NetworkStream s, SocketMsgType type, ProtoBuf.IExtensible msg = null)
    {
        var body = msg == null ? new byte[0] : ProtobufUtility.Serialize(msg).ToArray();
        // The header is length, type and status 0, each written as four big-endian bytes; the
        // length counts the body plus the 8 bytes of type and status, so an empty body gives
        // 0,0,0,8.
        var frame = new[] { body.Length + 8, (int)type, 0 }.SelectMany(v => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
        s.Write(frame.Concat(body).ToArray());
    }

    static void Join(NetworkStream s, uint type, uint roomid, string name, uint gkid = 2)
    {
        // As the tests use it, type 0 with roomid 0 opens a new room and type 1 joins the roomid
        // given; the name also serves as the player id, and gkid defaults to stage 2.
        var player = new Player { playerid = name, name = name, lv = 30, zhiye = 1 };
        Write(s, SocketMsgType.JOIN_ROOM_REQ, new Message_JOIN_ROOM_REQ { roomid = roomid, type = type, gkid = gkid, player = player });
    }

    // The next frame: its type, status and body.
    static (int, int, MemoryStream) Frame(NetworkStream s)
    {
        var reader = new BinaryReader(s);
        // Three four-byte big-endian ints are read, and the body is the length less the 8 bytes of
        // type and status.
        int[] head = Enumerable.Range(0, 3).Select(_ => reader.ReadBytes(4)).Select(b => (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3]).ToArray();
        return (head[1], head[2], new MemoryStream(reader.ReadBytes(head[0] - 8)));
    }

    internal static (int, int) Head(NetworkStream s)
    {
        var (type, status, _) = Frame(s);
        return (type, status);
    }

    // The next frame: its type, status and room.
    static (int, int, Room) Read(NetworkStream s)
    {
        var (type, status, body) = Frame(s);
        // An empty body gives a null room; any other body is parsed as a room notice and its room
        // is returned.
        return (type, status, body.Length == 0 ? null : Notice(body).room);
    }

    internal static Message_ROOM_NOTIFIER_RESP Notice(MemoryStream body) => (Message_ROOM_NOTIFIER_RESP)ProtobufUtility.Deserialize<Message_ROOM_NOTIFIER_RESP>(body);

    // The frames up to the next of this type and status: that one's body.
    internal static MemoryStream Until(NetworkStream s, SocketMsgType type, int status)
    {
        // Frames of any other type or status are dropped; if none matches, the stream's read
        // timeout ends the wait with an exception.
        while (true)
        {
            var (t, st, body) = Frame(s);
            if (t == (int)type && st == status) return body;
        }
    }

    // Each player joins the fight told it, all hear its players (the fight's state, by its notifier), report their loading and start.
    internal static (NetworkStream, NetworkStream, EFight.Room) Fight(Message_ROOM_NOTIFIER_RESP told, string a, string b)
    {
        // Both players connect to the fight host named in the notice. The first join's reply has
        // status 1 and the second's status 2, and each reply is read before the next join is sent.
        NetworkStream fa = Open(told.fhost, told.fport), fb = Open(told.fhost, told.fport);
        Write(fa, SocketMsgType.JOIN_FIGHT_REQ, new EFight.Message_JOIN_FIGHT_REQ { roomid = told.fightid, player = new EFight.Player { playerid = a } });
        Assert.Equal(1, Frame(fa).Item2);
        Write(fb, SocketMsgType.JOIN_FIGHT_REQ, new EFight.Message_JOIN_FIGHT_REQ { roomid = told.fightid, player = new EFight.Player { playerid = b } });
        Assert.Equal(2, Frame(fb).Item2);
        // The fight's room, with its players and owner, comes from the first OTHER notifier on the
        // first connection.
        var room = ((EFight.Message_FIGHT_NOTIFIER_RESP)ProtobufUtility.Deserialize<EFight.Message_FIGHT_NOTIFIER_RESP>(Until(fa, SocketMsgType.FIGHT_MOTIFIER_RESP, FightMotiType.OTHER))).room;
        // Both players report loading at 100 and then each waits for its START_FIGHT notifier, so
        // the streams are returned already past the start.
        foreach (var f in new[] { fa, fb }) Write(f, SocketMsgType.READY_FIGHT_REQ, new EFight.Message_READY_FIGHT_REQ { process = 100 });
        foreach (var f in new[] { fa, fb }) Until(f, SocketMsgType.FIGHT_MOTIFIER_RESP, FightMotiType.START_FIGHT);
        return (fa, fb, room);
    }

    [Fact]
    public void TheLeaderStartsTheTeamDungeonWhoseMembersFightTogetherHearingEachOthersMessagesToTheEnd()
    {
        // The leader is the veteran, identified by the uid its login returns; the member is a new
        // role.
        string ua = ((ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, false, "username", "veteran", "password", "vet1234")).data.login.uid, ub = NewRole("dungeonB");
        using NetworkStream a = Connect(), b = Connect();
        Join(a, 0, 0, ua);
        // B joins with the roomid from A's reply; then B reads its own join reply and A reads the
        // notice of B's arrival.
        Join(b, 1, Read(a).Item3.roomid, ub);
        Read(b);
        Read(a);
        // The member's start request gets a START_QUEUE_RESP of status 0; the leader's request
        // then brings both players a status 2 notice naming the same fight.
        Write(b, SocketMsgType.START_QUEUE_REQ);
        Assert.Equal(((int)SocketMsgType.START_QUEUE_RESP, 0), Head(b));
        Write(a, SocketMsgType.START_QUEUE_REQ);
        var told = Notice(Until(b, SocketMsgType.ROOM_NOTIFIER_RESP, 2));
        Assert.Equal(told.fightid, Notice(Until(a, SocketMsgType.ROOM_NOTIFIER_RESP, 2)).fightid);
        var (fa, fb, room) = Fight(told, ua, ub);
        Assert.Equal((ua, "Veteran", 20002, 1), (room.owner, room.players[0].base_info.name, room.players[0].base_info.epos[1], room.players[1].base_info.zhiye));
        // A message sent by the leader reaches the member unchanged as an MSG notifier.
        Write(fa, SocketMsgType.SYS_FIGHT_REQ, new EFight.Message_SYS_FIGHT_REQ { msg = "9|1|2" });
        Assert.Equal("9|1|2", ((EFight.Message_FIGHT_NOTIFIER_RESP)ProtobufUtility.Deserialize<EFight.Message_FIGHT_NOTIFIER_RESP>(Until(fb, SocketMsgType.FIGHT_MOTIFIER_RESP, FightMotiType.MSG))).msg);
        // The member's game over ends the fight for both players, each getting PROCESS_FIGHT_RESP
        // with status 1; a game over sent after that is answered with SYS_FIGHT_RESP of status 1.
        Write(fb, SocketMsgType.SYS_FIGHT_REQ, new EFight.Message_SYS_FIGHT_REQ { msg = (int)DriveMsgType.GAME_OVER + "|1" });
        Until(fa, SocketMsgType.PROCESS_FIGHT_RESP, 1);
        Until(fb, SocketMsgType.PROCESS_FIGHT_RESP, 1);
        Write(fa, SocketMsgType.SYS_FIGHT_REQ, new EFight.Message_SYS_FIGHT_REQ { msg = (int)DriveMsgType.GAME_OVER + "|0" });
        Assert.Equal(((int)SocketMsgType.SYS_FIGHT_RESP, 1), Head(fa));
    }

    [Fact]
    public void TwoPlayersQueuedForABattlefieldOfOneASideAreMatchedOnOppositeSidesAndEachResultRewardedOnce()
    {
        string ua = NewRole("fieldA"), ub = NewRole("fieldB");
        using NetworkStream a = Connect(), b = Connect();
        foreach (var (s, u) in new[] { (a, ua), (b, ub) })
        {
            // Each player queues for stage 201 and gets a SINGLE_QUEUE_RESP of status 2 right
            // after its own request.
            Write(s, SocketMsgType.SINGLE_QUEUE_REQ, new Message_SINGLE_QUEUE_REQ { gkid = 201, player = new Player { playerid = u, name = u } });
            Assert.Equal(((int)SocketMsgType.SINGLE_QUEUE_RESP, 2), Head(s));
        }
        var told = Notice(Until(a, SocketMsgType.ROOM_NOTIFIER_RESP, 2));
        var (fa, fb, room) = Fight(told, ua, ub);
        Assert.Equal("0,1", string.Join(",", room.players.Select(p => p.team)));
        // Checking in as fieldA sets the GameInfo.Cookie the reports use; a report sent before the
        // game over is refused with OpError.
        CheckIn("fieldA", "secret", ua);
        Assert.Equal("OpError", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_ZC_REPORT, true, "$id", GameInfo.Cookie, "key", told.fightid, "logs", "{\"star\":1}")).msg);
        Write(fa, SocketMsgType.SYS_FIGHT_REQ, new EFight.Message_SYS_FIGHT_REQ { msg = (int)DriveMsgType.GAME_OVER + "|1" });
        // The other side plays the game over (its scores) on a later frame, before the end comes.
        Until(fb, SocketMsgType.FIGHT_MOTIFIER_RESP, FightMotiType.MSG);
        // The timer starts when B's MSG notifier arrives, and B's end must come more than 500 ms
        // later.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        Until(fb, SocketMsgType.PROCESS_FIGHT_RESP, 1);
        Assert.True(clock.ElapsedMilliseconds > 500);
        Until(fa, SocketMsgType.PROCESS_FIGHT_RESP, 1);
        // Once the fight has ended, the report pays 20, and a second report for the same fight is
        // refused.
        Assert.Equal(20, ((ZhanChangReportRoot)Send((uint)NetworkCmd.NC_MSG_ZC_REPORT, false, "$id", GameInfo.Cookie, "key", told.fightid, "logs", "{\"star\":1}")).data);
        Assert.Equal("OpError", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_ZC_REPORT, true, "$id", GameInfo.Cookie, "key", told.fightid, "logs", "{\"star\":1}")).msg);
    }

    [Fact]
    public void TwoArenaRoomsWaitForEachOtherAndTheirFightIsSettledOnceForBothSides()
    {
        string ua = NewRole("arenaA"), ub = NewRole("arenaB");
        using NetworkStream a = Connect(), b = Connect();
        foreach (var (s, u) in new[] { (a, ua), (b, ub) })
        {
            // Each player opens its own room at stage 0, reads the reply and queues, and each
            // queue reply has status 2.
            Join(s, 0, 0, u, 0);
            Read(s);
            Write(s, SocketMsgType.START_QUEUE_REQ);
            Assert.Equal(((int)SocketMsgType.START_QUEUE_RESP, 2), Head(s));
        }
        var told = Notice(Until(a, SocketMsgType.ROOM_NOTIFIER_RESP, 2));
        var (fa, _, room) = Fight(told, ua, ub);
        Assert.Equal("0,1", string.Join(",", room.players.Select(p => p.team)));
        // A report sent before the game over is refused with OpError.
        Assert.Equal("OpError", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_AREAN_REPORT, true, "$id", GameInfo.Cookie, "key", told.fightid, "logs", "{\"star\":1}")).msg);
        Write(fa, SocketMsgType.SYS_FIGHT_REQ, new EFight.Message_SYS_FIGHT_REQ { msg = (int)DriveMsgType.GAME_OVER + "|1" });
        Until(fa, SocketMsgType.PROCESS_FIGHT_RESP, 1);
        var report = ((ArenaMsgReportRoot)Send((uint)NetworkCmd.NC_MSG_AREAN_REPORT, false, "$id", GameInfo.Cookie, "key", told.fightid, "logs", "{\"star\":1}")).data;
        // After the end, the report has stat 1: team 1's player ub has rate 0 and result 16, and
        // team 0's player ua has result 0.
        Assert.Equal((1, ub, 0, 16, ua, 0), (report.stat, report.team[1][0].uid, report.team[1][0].rate, report.team[1][0].result, report.team[0][0].uid, report.team[0][0].result));
        Assert.Equal("OpError", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_AREAN_REPORT, true, "$id", GameInfo.Cookie, "key", told.fightid, "logs", "{\"star\":1}")).msg);
        // The repeated report is refused, and the arena info then reads a B33 score of 160 at rank
        // 1.
        var b33 = ((ArenaMsgInfoRoot)Send((uint)NetworkCmd.NC_MSG_ARENA_INFO, false, "$id", GameInfo.Cookie)).data.B33;
        Assert.Equal((160, 1), (b33.score, b33.rank));
        // Once checked in as arenaA, the report for the same fight returns arenaA's result of 0
        // from the one settlement.
        CheckIn("arenaA", "secret", ua);
        Assert.Equal(0, ((ArenaMsgReportRoot)Send((uint)NetworkCmd.NC_MSG_AREAN_REPORT, false, "$id", GameInfo.Cookie, "key", told.fightid, "logs", "{\"star\":1}")).data.team[0][0].result);
    }

    [Fact]
    public void ARoomOpenedIsJoinedUntilFullAndLeftAsAConnectionCloses()
    {
        using NetworkStream a = Connect(), b = Connect(), c = Connect(), d = Connect();
        Join(a, 0, 0, "A");
        var (type, status, room) = Read(a);
        // A opens a room and gets a JOIN_ROOM_RESP of status 1 at the default stage 2.
        Assert.Equal(((int)SocketMsgType.JOIN_ROOM_RESP, 1, 2u), (type, status, room.gkid));
        Join(b, 1, room.roomid, "B");
        // B's join reply lists A then B, and A hears the same list as a ROOM_NOTIFIER_RESP of
        // status 1.
        Assert.Equal("A,B", string.Join(",", Read(b).Item3.players.Select(p => p.name)));
        (type, status, room) = Read(a);
        Assert.Equal(((int)SocketMsgType.ROOM_NOTIFIER_RESP, 1, "A,B"), (type, status, string.Join(",", room.players.Select(p => p.name))));
        // C's join reply has status 2 and takes the third place. D, as a fourth, gets status 4,
        // and D joining the unknown room 9 gets status 5.
        Join(c, 1, room.roomid, "C");
        Assert.Equal(2, Read(c).Item2);
        Join(d, 1, room.roomid, "D");
        Assert.Equal(4, Read(d).Item2);
        Join(d, 1, 9, "D");
        Assert.Equal(5, Read(d).Item2);
        // One waiting frame on A is dropped, so the next read gets the notice that B's close
        // sends, listing A and C.
        Read(a);
        b.Close();
        Assert.Equal("A,C", string.Join(",", Read(a).Item3.players.Select(p => p.name)));
    }
}
