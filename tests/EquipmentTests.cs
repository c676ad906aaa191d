// The equipment jobs through the program's own requests against the server stand-in, as the
// seeded veteran (a sword e1 and an armour e2 in its bag, a +5 sword e4 and a +4 helmet e5 beside
// them): a level-up pays its stones and gold and raises the level; wearing moves a piece from the
// bag to its part's slot and back; evolving pays and turns the piece into its row's evolve.id;
// enchanting pays and fills a part's slot; inheriting hands a level on; a power-up pays gold; a
// random attribute is drawn and confirmed; a gem goes from the items into a slot of its
// colour and back, and three make one a level up; what the role does not own or cannot pay is
// refused.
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

    [Fact]
    public void LevelUpPaysStonesAndGoldAndRaisesTheLevel()
    {
        var before = CheckIn();
        var reply = (IntMsg)Send((uint)NetworkCmd.NC_MSG_EQUIP_LEVELUP, false, "$id", GameInfo.Cookie, "ekey", "e2", "insured", "0");
        Assert.Equal(1, reply.data);
        var role = CheckIn();
        Assert.Equal(1, role.equip["e2"].lv);
        Assert.Equal(1000, System.Convert.ToInt32(before["gb"]) - System.Convert.ToInt32(role["gb"]));
        Assert.Equal(1, before.item["4"] - role.item["4"]);
        Assert.Equal(601, ((NetMsg)Send((uint)NetworkCmd.NC_MSG_EQUIP_LEVELUP, true, "$id", GameInfo.Cookie, "ekey", "e9", "insured", "0")).code);
        Send((uint)NetworkCmd.NC_MSG_EQUIP_LEVELUP, false, "$id", GameInfo.Cookie, "ekey", "e3", "equiped", "1", "insured", "0");
        Assert.Equal(role.EPos[1].lv + 1, CheckIn().EPos[1].lv); // a worn piece too
        NewRole("smith"); // the seed's one stone pays a new sword's first level-up, not its second
        Assert.Equal(1, ((IntMsg)Send((uint)NetworkCmd.NC_MSG_EQUIP_LEVELUP, false, "$id", GameInfo.Cookie, "ekey", "e1", "insured", "0")).data);
        Assert.Equal("NotEnoughItem", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_EQUIP_LEVELUP, true, "$id", GameInfo.Cookie, "ekey", "e1", "insured", "0")).msg);
    }

    [Fact]
    public void WearingMovesAPieceToItsSlotAndTakingItOffBringsItBack()
    {
        CheckIn();
        Send((uint)NetworkCmd.NC_MSG_EQUIP_EQUIP, false, "$id", GameInfo.Cookie, "ekey", "e1", "exchange", "0");
        var role = CheckIn();
        Assert.False(role.equip.ContainsKey("e1"));
        Assert.Equal("e1", role.EPos[0].key);
        Assert.Equal(601, ((NetMsg)Send((uint)NetworkCmd.NC_MSG_EQUIP_EQUIP, true, "$id", GameInfo.Cookie, "ekey", "e1", "exchange", "0")).code);
        Send((uint)NetworkCmd.NC_MSG_EQUIP_EQUIP, false, "$id", GameInfo.Cookie, "ekey", "0");
        role = CheckIn();
        Assert.True(role.equip.ContainsKey("e1"));
        Assert.Null(role.EPos[0]);
    }

    [Fact]
    public void EvolvingPaysAndTurnsThePieceIntoItsNextRow()
    {
        var before = CheckIn();
        var reply = (EquipMsg)Send((uint)NetworkCmd.NC_MSG_EQUIP_EVOLVE, false, "$id", GameInfo.Cookie, "ekey", "e2", "equiped", "0");
        Assert.Equal(20005, reply.data.id);
        var role = CheckIn();
        Assert.Equal(20005, role.equip["e2"].id);
        Assert.Equal(5, before.item["4"] - role.item["4"]);
        Assert.Equal(5000, System.Convert.ToInt32(before["gb"]) - System.Convert.ToInt32(role["gb"]));
        Assert.Equal(605, ((NetMsg)Send((uint)NetworkCmd.NC_MSG_EQUIP_EVOLVE, true, "$id", GameInfo.Cookie, "ekey", "e2", "equiped", "0")).code);
    }

    [Fact]
    public void EnchantingPaysAndFillsThePartsNextSlot()
    {
        var before = CheckIn();
        var reply = (EnchantMsg)Send((uint)NetworkCmd.NC_MSG_ENCHANT, false, "$id", GameInfo.Cookie, "pos", "2", "zb", "0");
        Assert.InRange(reply.data.rand, 1, 3); // the served enchantLv ranks
        Assert.Equal(new[] { reply.data.rand }, reply.data.enchant[2]);
        var role = CheckIn();
        Assert.Equal(1000, System.Convert.ToInt32(before["gb"]) - System.Convert.ToInt32(role["gb"]));
        Assert.Equal(606, ((NetMsg)Send((uint)NetworkCmd.NC_MSG_ENCHANT, true, "$id", GameInfo.Cookie, "pos", "9", "zb", "0")).code);
    }

    [Fact]
    public void EmbeddingAGemTakesItFromTheItemsAndRemovingGivesItBack()
    {
        var before = CheckIn();
        Send((uint)NetworkCmd.NC_MSG_GEM_EMBED, false, "$id", GameInfo.Cookie, "id", "3", "pos", "5");
        var role = CheckIn();
        Assert.Equal(3, role.GPos[5]);
        Assert.Equal(1, before.item["3"] - role.item["3"]);
        Assert.Equal("GemTypeWrong", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_GEM_EMBED, true, "$id", GameInfo.Cookie, "id", "3", "pos", "6")).msg);
        Send((uint)NetworkCmd.NC_MSG_GEM_EMBED, false, "$id", GameInfo.Cookie, "id", "3", "pos", "9");
        Send((uint)NetworkCmd.NC_MSG_GEM_EMBED, false, "$id", GameInfo.Cookie, "pos", "9");
        Send((uint)NetworkCmd.NC_MSG_GEM_UNPLUG_ALL, false, "$id", GameInfo.Cookie, "equ", "1");
        role = CheckIn();
        Assert.Equal(0, role.GPos[5] + role.GPos[9]);
        Assert.Equal(before.item["3"], role.item["3"]);
        Assert.Equal(609, ((NetMsg)Send((uint)NetworkCmd.NC_MSG_GEM_UNPLUG_ALL, true, "$id", GameInfo.Cookie, "equ", "1")).code);
    }

    [Fact]
    public void InheritingPaysGoldAndHandsTheLevelOnToAPieceOfTheSamePart()
    {
        var before = CheckIn();
        Send((uint)NetworkCmd.NC_MSG_EQUIP_INHERT, false, "$id", GameInfo.Cookie, "sekey", "e5", "sequiped", "0", "tekey", "e3", "tequiped", "1");
        var role = CheckIn();
        Assert.Equal(4, role.EPos[1].lv);
        Assert.Equal(0, role.equip["e5"].lv);
        Assert.Equal(2000, System.Convert.ToInt32(before["gb"]) - System.Convert.ToInt32(role["gb"]));
        Assert.Equal("EquipCantInherit", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_EQUIP_INHERT, true, "$id", GameInfo.Cookie, "sekey", "e5", "sequiped", "0", "tekey", "e3", "tequiped", "1")).msg);
    }

    // The inherit page's button is off while the source is no higher than the target.
    [Fact]
    public void TheInheritButtonIsOffForASourceNoHigherThanItsTarget()
    {
        StaticDatar.Release();
        StaticDatar.G.Init(DataStaticTests.ServedData());
        GameInfo.UserInfo = new UserData();
        GameInfo.UserInfo.Update(new CheckinMsg { data = CheckIn() });
        Single<UIHandler>.Instance = new UIHandler();
        Single<UIHandler>.Instance.ShowPage("EquipInhertPage&e4&e1");
        UIButton button = Single<UIHandler>.Instance.GetPage("EquipInhertPage").transform.Find("InhertButton").GetComponent<UIButton>();
        Assert.True(button.isEnabled);
        Single<UIHandler>.Instance.ShowPage("EquipInhertPage&e1&e4");
        Assert.False(button.isEnabled);
        Single<UIHandler>.Instance.ReleaseImmediately();
    }

    [Fact]
    public void ARandomAttributeIsPaidDrawnAndPutInPlaceOnlyWhenConfirmed()
    {
        var before = CheckIn();
        var drawn = ((EquipRandAttrMsg)Send((uint)NetworkCmd.NC_MSG_EQUIP_RANDATTR, false, "$id", GameInfo.Cookie, "ekey", "e4", "equiped", "0", "wid", "0")).data;
        Assert.Contains(drawn.attrId, new[] { 1, 2, 3 }); // the sword row's randAttr
        Assert.Equal(drawn.attrId, ((EquipRandAttrMsg)Send((uint)NetworkCmd.NC_MSG_EQUIP_RANDATTR, false, "$id", GameInfo.Cookie, "ekey", "e4", "equiped", "0", "wid", "3")).data.attrId);
        Send((uint)NetworkCmd.NC_MSG_EQUIP_RANDATTR, false, "$id", GameInfo.Cookie, "ekey", "e4", "equiped", "0", "wid", "1");
        var role = CheckIn();
        Assert.Equal(new[] { drawn.attrId }, role.equip["e4"].RandAttr);
        Assert.Equal(100, System.Convert.ToInt32(before["gb"]) - System.Convert.ToInt32(role["gb"]));
        Assert.Equal(1, before.item["3"] - role.item["3"]);
        Assert.Equal(612, ((NetMsg)Send((uint)NetworkCmd.NC_MSG_EQUIP_RANDATTR, true, "$id", GameInfo.Cookie, "ekey", "e4", "equiped", "0", "wid", "1")).code);
    }

    [Fact]
    public void PoweringUpPaysTheRowsGoldForEachTimeUntilTheRowsEnd()
    {
        var before = CheckIn();
        Send((uint)NetworkCmd.NC_MSG_EQUIP_POWERUP, false, "$id", GameInfo.Cookie, "ekey", "e5", "equiped", "0", "num", "5");
        var role = CheckIn();
        Assert.Equal(5, role.equip["e5"].jg);
        Assert.Equal(500, System.Convert.ToInt32(before["gb"]) - System.Convert.ToInt32(role["gb"])); // row 0's 100, five times
        Assert.Equal(613, ((NetMsg)Send((uint)NetworkCmd.NC_MSG_EQUIP_POWERUP, true, "$id", GameInfo.Cookie, "ekey", "e5", "equiped", "0", "num", "5")).code);
    }

    [Fact]
    public void CombiningGemsTakesTheRowsSubAndGivesOneALevelUp()
    {
        var before = CheckIn();
        Send((uint)NetworkCmd.NC_MSG_GEM_MAKE, false, "$id", GameInfo.Cookie, "id", "2401");
        var role = CheckIn();
        Assert.Equal(3, before.item["2401"] - role.item["2401"]);
        Assert.Equal(1, role.item["2402"]);
        Assert.Equal("GemMaxLevel", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_GEM_MAKE, true, "$id", GameInfo.Cookie, "id", "2402")).msg);
        Send((uint)NetworkCmd.NC_MSG_GEM_MAKE, false, "$id", GameInfo.Cookie, "id", "2401");
        Assert.Equal("NotEnoughItem", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_GEM_MAKE, true, "$id", GameInfo.Cookie, "id", "2401")).msg);
    }
}
