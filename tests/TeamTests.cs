// The team board through the program's own requests against the server stand-in: the veteran posts
// its raid room, a new role of its server lists it by type and stage and checks it before joining, and
// the room taken down is gone; a room of no room type or stage is refused, a full one fails its check.
// Over the battle connection, a room opened by one player is joined by others as its members hear,
// until its three places are taken; a member whose connection closes leaves it.
using System.IO;
using System.Linq;
using System.Net.Sockets;
using ElnoDor;
using GameCore;
using NetworkFrame;
using Xunit;
using static Requests;

public class TeamTests : IClassFixture<ServerStandIn>
{
    public TeamTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    static string Role(string name)
    {
        Send((uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER, false, "username", name, "password", "secret");
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, false, "username", name, "password", "secret");
        var role = (CreateMsg)Send((uint)NetworkCmd.NC_MSG_CREATE, false, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1");
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, false, "uid", role.data._id, "oid", token.data.oid, "token", token.data.token);
        return (string)checkin.data["cookie"];
    }

    static string Check(string cookie, string tuid) => ((CommonMsg)Send(328004u, false, "$id", cookie, "tuid", tuid)).data;

    [Fact]
    public void ARoomPostedIsListedCheckedAndTakenDown()
    {
        string veteran = VeteranCookie();
        Send(328001u, false, "$id", veteran, "room", "7", "type", "1", "gkid", "2", "num", "1");
        string squire = Role("squire");
        var room = ((RoomMsg)Send(328000u, false, "$id", squire, "page", "0", "size", "20", "type", "1", "gkid", "2")).data.rows.Single();
        Assert.Equal(("7", 1, "Veteran", 30), (room.room, room.num, room.owner.name, room.owner.lv));
        Assert.Empty(((RoomMsg)Send(328000u, false, "$id", squire, "page", "0", "size", "20", "type", "1", "gkid", "3")).data.rows);
        Assert.Equal("true", Check(squire, room._id));
        Send(328003u, false, "$id", veteran);
        Assert.Empty(((RoomMsg)Send(328000u, false, "$id", squire, "page", "0", "size", "20")).data.rows);
        Assert.Equal("false", Check(squire, room._id));
    }

    [Fact]
    public void ARoomOfNoStageIsRefusedAndAFullOneFailsItsCheck()
    {
        string veteran = VeteranCookie();
        Assert.Equal("RoomError", ((NetMsg)Send(328001u, true, "$id", veteran, "room", "7", "type", "1", "gkid", "99", "num", "1")).msg);
        Assert.Equal("RoomError", ((NetMsg)Send(328001u, true, "$id", veteran, "room", "7", "type", "4", "gkid", "1", "num", "1")).msg);
        Send(328001u, false, "$id", veteran, "room", "8", "type", "1", "gkid", "1", "num", "3");
        var room = ((RoomMsg)Send(328000u, false, "$id", veteran, "page", "0", "size", "20")).data.rows.Single();
        Assert.Equal("false", Check(veteran, room._id));
        Send(328003u, false, "$id", veteran);
    }

    static NetworkStream Connect()
    {
        var server = ((ServerMsg)Send((uint)NetworkCmd.NC_MSG_SERVER_LIST, false)).data.rows[0].pve_queue.Split(':');
        return new TcpClient(server[0], int.Parse(server[1])).GetStream();
    }

    static void Join(NetworkStream s, uint type, uint roomid, string name)
    {
        var player = new Player { playerid = name, name = name, lv = 30, zhiye = 1 };
        var body = ProtobufUtility.Serialize(new Message_JOIN_ROOM_REQ { roomid = roomid, type = type, gkid = 2, player = player }).ToArray();
        var frame = new[] { body.Length + 8, (int)SocketMsgType.JOIN_ROOM_REQ, 0 }.SelectMany(v => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
        s.Write(frame.Concat(body).ToArray());
    }

    // The next frame: its type, status and room.
    static (int, int, Room) Read(NetworkStream s)
    {
        var reader = new BinaryReader(s);
        int[] head = Enumerable.Range(0, 3).Select(_ => reader.ReadBytes(4)).Select(b => (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3]).ToArray();
        var body = new MemoryStream(reader.ReadBytes(head[0] - 8));
        return (head[1], head[2], body.Length == 0 ? null : ((Message_ROOM_NOTIFIER_RESP)ProtobufUtility.Deserialize<Message_ROOM_NOTIFIER_RESP>(body)).room);
    }

    [Fact]
    public void ARoomOpenedIsJoinedUntilFullAndLeftAsAConnectionCloses()
    {
        using NetworkStream a = Connect(), b = Connect(), c = Connect(), d = Connect();
        Join(a, 0, 0, "A");
        var (type, status, room) = Read(a);
        Assert.Equal(((int)SocketMsgType.JOIN_ROOM_RESP, 1, 2u), (type, status, room.gkid));
        Join(b, 1, room.roomid, "B");
        Assert.Equal("A,B", string.Join(",", Read(b).Item3.players.Select(p => p.name)));
        (type, status, room) = Read(a);
        Assert.Equal(((int)SocketMsgType.ROOM_NOTIFIER_RESP, 1, "A,B"), (type, status, string.Join(",", room.players.Select(p => p.name))));
        Join(c, 1, room.roomid, "C");
        Assert.Equal(2, Read(c).Item2);
        Join(d, 1, room.roomid, "D");
        Assert.Equal(4, Read(d).Item2);
        Join(d, 1, 9, "D");
        Assert.Equal(5, Read(d).Item2);
        Read(a);
        b.Close();
        Assert.Equal("A,C", string.Join(",", Read(a).Item3.players.Select(p => p.name)));
    }
}
