// The team board through the program's own requests against the server stand-in: the veteran posts
// its raid room, a new role of its server lists it by type and stage and checks it before joining, and
// the room taken down is gone; a room of no room type or stage is refused, a full one fails its check.
using System.Linq;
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
}
