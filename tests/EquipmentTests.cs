// The equipment jobs through the program's own requests against the server stand-in, as the
// seeded veteran (a sword e1 and an armour e2 in its bag): a level-up pays its stones and gold and
// raises the level; wearing moves a piece from the bag to its part's slot and back; evolving pays
// and turns the piece into its row's evolve.id; enchanting pays and fills a part's slot; what the role does not own or cannot pay is refused.
using System.Diagnostics;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;
using static Requests;

public class EquipmentTests : IClassFixture<ServerStandIn>
{
    public EquipmentTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    // The veteran checked in as the login does: its data, and the cookie its requests carry.
    static UserDataMsg CheckIn()
    {
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, false, "username", "veteran", "password", "vet1234");
        var roles = (ServerListMsg)Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, false, "sid", "1", "oid", token.data.oid);
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, false, "uid", token.data.login.uid, "oid", token.data.oid, "token", token.data.token);
        GameInfo.Cookie = (string)checkin.data["cookie"];
        return checkin.data;
    }

    // A new role of its own (the seed's template: a sword, no stones), checked in.
    static void NewRole(string name)
    {
        Send((uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER, false, "username", name, "password", "secret");
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, false, "username", name, "password", "secret");
        var role = (CreateMsg)Send((uint)NetworkCmd.NC_MSG_CREATE, false, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1");
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, false, "uid", role.data._id, "oid", token.data.oid, "token", token.data.token);
        GameInfo.Cookie = (string)checkin.data["cookie"];
    }

    [Fact]
    public void LevelUpPaysStonesAndGoldAndRaisesTheLevel()
    {
        var before = CheckIn();
        var reply = (IntMsg)Send(111001u, false, "$id", GameInfo.Cookie, "ekey", "e2", "insured", "0");
        Assert.Equal(1, reply.data);
        var role = CheckIn();
        Assert.Equal(1, role.equip["e2"].lv);
        Assert.Equal(1000, System.Convert.ToInt32(before["gb"]) - System.Convert.ToInt32(role["gb"]));
        Assert.Equal(1, before.item["4"] - role.item["4"]);
        Assert.Equal(601, ((NetMsg)Send(111001u, true, "$id", GameInfo.Cookie, "ekey", "e9", "insured", "0")).code);
        NewRole("smith");
        Assert.Equal("NotEnoughItem", ((NetMsg)Send(111001u, true, "$id", GameInfo.Cookie, "ekey", "e1", "insured", "0")).msg);
    }

    [Fact]
    public void WearingMovesAPieceToItsSlotAndTakingItOffBringsItBack()
    {
        CheckIn();
        Send(111000u, false, "$id", GameInfo.Cookie, "ekey", "e1", "exchange", "0");
        var role = CheckIn();
        Assert.False(role.equip.ContainsKey("e1"));
        Assert.Equal("e1", role.EPos[0].key);
        Assert.Equal(601, ((NetMsg)Send(111000u, true, "$id", GameInfo.Cookie, "ekey", "e1", "exchange", "0")).code);
        Send(111000u, false, "$id", GameInfo.Cookie, "ekey", "0");
        role = CheckIn();
        Assert.True(role.equip.ContainsKey("e1"));
        Assert.Null(role.EPos[0]);
    }

    [Fact]
    public void EvolvingPaysAndTurnsThePieceIntoItsNextRow()
    {
        var before = CheckIn();
        var reply = (EquipMsg)Send(111003u, false, "$id", GameInfo.Cookie, "ekey", "e2", "equiped", "0");
        Assert.Equal(20005, reply.data.id);
        var role = CheckIn();
        Assert.Equal(20005, role.equip["e2"].id);
        Assert.Equal(5, before.item["4"] - role.item["4"]);
        Assert.Equal(5000, System.Convert.ToInt32(before["gb"]) - System.Convert.ToInt32(role["gb"]));
        Assert.Equal(605, ((NetMsg)Send(111003u, true, "$id", GameInfo.Cookie, "ekey", "e2", "equiped", "0")).code);
    }

    [Fact]
    public void EnchantingPaysAndFillsThePartsNextSlot()
    {
        var before = CheckIn();
        var reply = (EnchantMsg)Send(326000u, false, "$id", GameInfo.Cookie, "pos", "2", "zb", "0");
        Assert.InRange(reply.data.rand, 1, 3); // the served enchantLv ranks
        Assert.Equal(new[] { reply.data.rand }, reply.data.enchant[2]);
        var role = CheckIn();
        Assert.Equal(1000, System.Convert.ToInt32(before["gb"]) - System.Convert.ToInt32(role["gb"]));
        Assert.Equal(606, ((NetMsg)Send(326000u, true, "$id", GameInfo.Cookie, "pos", "9", "zb", "0")).code);
    }
}
