// The union jobs through the program's own requests against the server stand-in, with two roles:
// the seeded veteran creates a union at its cost as its leader, a new role finds it and applies, the
// leader approves and both see two members; a role under the level, or already in a union, is refused.
using System.Diagnostics;
using System.Linq;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;

public class UnionTests : IClassFixture<ServerStandIn>
{
    public UnionTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    static object Send(uint id, bool refused, params string[] pairs)
    {
        var args = new NetworkArgument();
        for (int i = 0; i < pairs.Length; i += 2) args.AddParam(pairs[i], pairs[i + 1]);
        object reply = null, error = null;
        NetworkHandler.Instance.Request(id, args, (msgId, msg) => reply = msg, (msgId, err) => error = err);
        var clock = Stopwatch.StartNew();
        while (reply == null && error == null && clock.Elapsed.TotalSeconds < 10) EngineHost.RunFrame(0.02f);
        Assert.NotNull(refused ? error : reply);
        return refused ? error : reply;
    }

    static UserDataMsg CheckIn(string name, string password, string uid = null)
    {
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, false, "username", name, "password", password);
        uid ??= ((ServerListMsg)Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, false, "sid", "1", "oid", token.data.oid)).data[0]._id;
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, false, "uid", uid, "oid", token.data.oid, "token", token.data.token);
        GameInfo.Cookie = (string)checkin.data["cookie"];
        return checkin.data;
    }

    static string NewRole(string name)
    {
        Send((uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER, false, "username", name, "password", "secret");
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, false, "username", name, "password", "secret");
        var role = (CreateMsg)Send((uint)NetworkCmd.NC_MSG_CREATE, false, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1");
        CheckIn(name, "secret", role.data._id);
        return role.data._id;
    }

    [Fact]
    public void ALeaderCreatesAUnionAndApprovesARoleThatFoundIt()
    {
        var before = CheckIn("veteran", "vet1234");
        var club = ((UnionCreateMsg)Send(317003u, false, "$id", GameInfo.Cookie, "name", "Knights", "icon", "1")).data;
        Assert.Equal(9, club.level);
        var leader = CheckIn("veteran", "vet1234");
        Assert.Equal(club.id, leader.club.id);
        Assert.Equal(100, System.Convert.ToInt32(before["zb"]) - System.Convert.ToInt32(leader["zb"]));

        string squire = NewRole("squire");
        Assert.Equal("LevelLimit", ((NetMsg)Send(317003u, true, "$id", GameInfo.Cookie, "name", "Squires")).msg);
        var found = ((UnionListMsg)Send(317001u, false, "$id", GameInfo.Cookie, "name", "Knig")).data.Single();
        Assert.Equal(1, found.member);
        Send(317034u, false, "$id", GameInfo.Cookie, "id", found._id.ToString());

        CheckIn("veteran", "vet1234");
        var applies = ((UnionMemApplyMsg)Send(317031u, false, "$id", GameInfo.Cookie)).data;
        Assert.Equal(squire, applies.Single()._id);
        Send(317033u, false, "$id", GameInfo.Cookie, "userid", squire, "accept", "1");
        Assert.Equal(2, ((UnionMemberMsg)Send(317002u, false, "$id", GameInfo.Cookie, "id", club.id.ToString())).data.rows.Count);

        Assert.Equal(club.id, CheckIn("squire", "secret", squire).club.id);
        Assert.Equal(2, ((UnionMemberMsg)Send(317002u, false, "$id", GameInfo.Cookie, "id", club.id.ToString())).data.rows.Count);
        Assert.Equal(2, ((UnionMainMsg)Send(317004u, false, "$id", GameInfo.Cookie, "id", club.id.ToString())).data.member);
        Assert.Equal("InClub", ((NetMsg)Send(317034u, true, "$id", GameInfo.Cookie, "id", found._id.ToString())).msg);
        Assert.Equal("NoRight", ((NetMsg)Send(317033u, true, "$id", GameInfo.Cookie, "userid", squire, "accept", "1")).msg);
    }
}
