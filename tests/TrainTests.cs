// The cultivation jobs through the program's own requests against the server stand-in: a new
// Warrior (level 1, 10000 gold) raises its elements, skills and the rest from the served rows, and
// is refused when it lacks the cost.
using System;
using System.Diagnostics;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;
using static Requests;

/// <summary>
/// xUnit builds one ServerStandIn for the whole class and passes it to each test's constructor, so
/// every test here talks to the same server and sees the state earlier tests left on it.
/// </summary>
public class TrainTests : IClassFixture<ServerStandIn>
{
    public TrainTests(ServerStandIn server)
    {
        // Both the login and the game address point at the fixture's Url, so every request that
        // follows, registration included, reaches that one server.
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    // A new Warrior checked in: its cookie.
    private static string NewWarrior(string name)
    {
        // Register, login, role list, create and checkin run in that order, and each later request
        // takes the oid, token or _id from an earlier reply.
        Send(NetworkCmd.NC_MSG_PLATFROM_REGISTER, "username", name, "password", "secret");
        var token = (ServerToken)Send(NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", name, "password", "secret");
        Send(NetworkCmd.NC_MSG_SERVER_ROLE_LIST, "sid", "1", "oid", token.data.oid);
        // "zhiye" is "1" here and "2" in the Paladin test; the role's name is also its username.
        var created = (CreateMsg)Send(NetworkCmd.NC_MSG_CREATE, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1");
        var checkin = (CheckinMsg)Send(NetworkCmd.NC_MSG_CHECKIN, "uid", created.data._id, "oid", token.data.oid, "token", token.data.token);
        // The cookie is an untyped entry of the checkin data and is cast here; later requests pass
        // it as "$id".
        return (string)checkin.data["cookie"];
    }

    [Fact]
    public void SkillLevelFuwenAndResetFollowTheirRows()
    {
        // Against the veteran: one level at pos 2 takes SPos[2] to 2 for 1000 gb; rune 100031 is
        // refused with SkillLvLimit, while 100021 is accepted and stored under skill "10002".
        string cookie = VeteranCookie();
        var raised = Send(NetworkCmd.NC_MSG_SKILL_LEVELUP, "$id", cookie, "pos", "2", "num", "1");
        Assert.Equal(2, raised.cache.info_set.SPos[2]);
        Assert.Equal(1000, (int)raised.cache.info_sub["gb"]);
        Assert.Equal("SkillLvLimit", Send(NetworkCmd.NC_MSG_SKILL_RUNE, "$id", cookie, "id", "100031").msg);
        var fuwen = (StringMsg)Send(NetworkCmd.NC_MSG_SKILL_RUNE, "$id", cookie, "id", "100021");
        Assert.Equal("ok", fuwen.data);
        Assert.Equal(100021, fuwen.cache.info_set.skill["10002"]);
        // The hero that the next fight builds from the role casts the skill's fuwen (its Coll entry).
        string dir = AppContext.BaseDirectory;
        while (!System.IO.Directory.Exists(System.IO.Path.Combine(dir, "stubs", "Server"))) dir = System.IO.Path.GetDirectoryName(dir);
        // The search above walks up from the test binaries until it finds stubs/Server. Release
        // empties the static tables before Init, so they hold only the rows of StaticData_us_1.
        StaticDatar.Release();
        StaticDatar.G.Init(System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "stubs", "Server", "data", "StaticData_us_1")));
        GameInfo.UserInfo = new UserData();
        // The user data is rebuilt from the skill-data reply, so the hero built next carries the
        // fuwen set just above.
        GameInfo.UserInfo.Update((CheckinMsg)Send(NetworkCmd.NC_MSG_SKILL_DATA, "$id", cookie));
        var cleave = R3Def.BuildSelfHeroInfo().skill_list.Find(skill => skill.id == 10002);
        // The chain runs from the hero's skill 10002 to its fw id, through m_NSkillFw_dic to that
        // row's pos, and from there to the Coll entry whose n must read "Cleave (fire)".
        Assert.Equal("Cleave (fire)", StaticDatar.G.m_NSkill_dic[10002].Coll[StaticDatar.G.m_NSkillFw_dic[(int)cleave.fw].pos].n);
        // Released again so later tests start from empty static tables.
        StaticDatar.Release();
        // The reset comes after the fuwen check. It reports 100 zb and puts every SPos back at 1.
        var reset = Send(NetworkCmd.NC_MSG_SKILL_RESET, "$id", cookie);
        Assert.Equal(100, (int)reset.cache.info_sub["zb"]);
        Assert.All(reset.cache.info_set.SPos, lv => Assert.Equal(1, lv));
        // A freshly made Warrior asking for one level at pos 1 gets the same SkillLvLimit message.
        Assert.Equal("SkillLvLimit", Send(NetworkCmd.NC_MSG_SKILL_LEVELUP, "$id", NewWarrior("Unskilled"), "pos", "1", "num", "1").msg);
    }

    // A Paladin's skill rows hold no entry at the default rune position: its skill page still opens
    // on its skill, named from the skill's first entry.
    [Fact]
    public void APaladinsSkillPageOpensOnItsSkill()
    {
        Send(NetworkCmd.NC_MSG_PLATFROM_REGISTER, "username", "Paladin", "password", "secret");
        var token = (ServerToken)Send(NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", "Paladin", "password", "secret");
        Send(NetworkCmd.NC_MSG_SERVER_ROLE_LIST, "sid", "1", "oid", token.data.oid);
        // "zhiye" "2" makes the Paladin. The five requests of NewWarrior are written out here
        // because this test needs the checkin reply itself.
        var created = (CreateMsg)Send(NetworkCmd.NC_MSG_CREATE, "oid", token.data.oid, "token", token.data.token, "name", "Paladin", "zhiye", "2");
        var checkin = (CheckinMsg)Send(NetworkCmd.NC_MSG_CHECKIN, "uid", created.data._id, "oid", token.data.oid, "token", token.data.token);
        string dir = AppContext.BaseDirectory;
        while (!System.IO.Directory.Exists(System.IO.Path.Combine(dir, "stubs", "Server"))) dir = System.IO.Path.GetDirectoryName(dir);
        StaticDatar.Release();
        StaticDatar.G.Init(System.IO.File.ReadAllText(System.IO.Path.Combine(dir, "stubs", "Server", "data", "StaticData_us_1")));
        GameInfo.UserInfo = new UserData();
        // GameInfo.UserInfo is filled straight from the checkin reply before the page is shown.
        GameInfo.UserInfo.Update(checkin);
        UIHandler ui = new UIHandler();
        // The handler becomes the shared instance before any page is shown through it.
        Single<UIHandler>.Instance = ui;
        SkillPage page = ui.ShowPage<SkillPage>();
        // The expected text is the first Coll entry of skill 20002, not an entry chosen by a rune
        // position.
        Assert.Equal(StaticDatar.G.m_NSkill_dic[20002].Coll[0].n, page.transform.Find("Details/SkillNameLabel").GetComponent<UILabel>().text);
        // ReleaseImmediately and the Release after it clear the pages and tables so later tests
        // start empty.
        ui.ReleaseImmediately();
        StaticDatar.Release();
    }

    [Fact]
    public void TalentIsChosenInAnActivatedGroupForItsGold()
    {
        string cookie = VeteranCookie();
        // Talent 1102 goes into group 1: data[1] reads 1102 and 100 gb is taken.
        var chosen = (TalentMsg)Send(NetworkCmd.NC_MSG_ACTIVE_TALENT, "$id", cookie, "id", "1102", "pos", "1");
        Assert.Equal(1102, chosen.data[1]);
        Assert.Equal(100, (int)chosen.cache.info_sub["gb"]);
        // 1201 is refused in group 1 with TalentNoTalent. In group 2 it gets TalentActiveHint
        // until the challenge at pos 2 adds 2 to talentPos, and after that the same request
        // succeeds.
        Assert.Equal("TalentNoTalent", Send(NetworkCmd.NC_MSG_ACTIVE_TALENT, "$id", cookie, "id", "1201", "pos", "1").msg);
        Assert.Equal("TalentActiveHint", Send(NetworkCmd.NC_MSG_ACTIVE_TALENT, "$id", cookie, "id", "1201", "pos", "2").msg);
        Assert.Contains(2, Send(NetworkCmd.NC_MSG_TALENT_CHALLENGE, "$id", cookie, "pos", "2").cache.info_set.talentPos);
        Assert.Equal(1201, ((TalentMsg)Send(NetworkCmd.NC_MSG_ACTIVE_TALENT, "$id", cookie, "id", "1201", "pos", "2")).data[2]);
        // A challenge at pos 3 is itself answered with TalentActiveHint.
        Assert.Equal("TalentActiveHint", Send(NetworkCmd.NC_MSG_TALENT_CHALLENGE, "$id", cookie, "pos", "3").msg);
    }

    // A slot of an open group whose talent has no row stands empty on the talent page: its icon hides
    // and its notification shows.
    [Fact]
    public void AnEmptyTalentSlotShowsItsNotification()
    {
        StaticDatar.Release();
        StaticDatar.G.Init(DataStaticTests.ServedData());
        // With row "1103" removed from the loaded tables, a slot of the veteran's first group has
        // no talent row. The asserts expect that slot to be TalentNode3.
        StaticDatar.G.m_NTalent_dic.Remove("1103");
        GameInfo.UserInfo = new UserData();
        // Update here takes a CheckinMsg wrapped around the veteran's CheckIn data rather than a
        // Send reply.
        GameInfo.UserInfo.Update(new CheckinMsg { data = CheckIn("veteran", "vet1234") });
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        Transform group = ui.ShowPage<TalentPage>().transform.Find("TalentList/TalentColNode0");
        Assert.True(group.Find("TalentNode3/Notification").gameObject.activeSelf);
        Assert.False(group.Find("TalentNode3/IconTexture").gameObject.activeSelf);
        // TalentNode1 keeps its row, so its notification stays hidden, which sets the empty slot
        // apart.
        Assert.False(group.Find("TalentNode1/Notification").gameObject.activeSelf);
        ui.ReleaseImmediately();
        StaticDatar.Release();
    }

    [Fact]
    public void RuneGoesIntoASlotOfItsTypeAndRanksUpForGold()
    {
        string cookie = VeteranCookie();
        // In order: r2 is refused with RuneNotExist, slot 5 is refused as locked, and slot 0
        // accepts r1 with code 0.
        Assert.Equal("RuneNotExist", Send(NetworkCmd.NC_MSG_RUNE_EQUIP, "$id", cookie, "ekey", "r2", "pos", "0").msg);
        Assert.Equal("RuneSlotLocked", Send(NetworkCmd.NC_MSG_RUNE_EQUIP, "$id", cookie, "ekey", "r1", "pos", "5").msg);
        Assert.Equal(0, Send(NetworkCmd.NC_MSG_RUNE_EQUIP, "$id", cookie, "ekey", "r1", "pos", "0").code);
        // Ranking r1 up in slot 0 brings it to lv 1 for 2000 gb.
        var ranked = (RuneMsg)Send(NetworkCmd.NC_MSG_RUNE_LEVELUP, "$id", cookie, "ekey", "r1", "pos", "0");
        Assert.Equal(1, ranked.data.lv);
        Assert.Equal(2000, (int)ranked.cache.info_sub["gb"]);
        var checkin = (CheckinMsg)Send(NetworkCmd.NC_MSG_SKILL_DATA, "$id", cookie);
        Assert.Equal("r1", checkin.data.RPos[0].key);
        // Once equipped, r1 is found in RPos[0] and is no longer a key of the rune collection.
        Assert.DoesNotContain("r1", checkin.data.rune.Keys);
    }

    [Fact]
    public void AmbitIsFilledWithBlessingStonesAndBrokenThroughWhenFull()
    {
        string cookie = VeteranCookie();
        // Starting before any stones are added fails with NotEnoughItem.
        Assert.Equal("NotEnoughItem", Send(NetworkCmd.NC_MSG_AMBIT_START, "$id", cookie).msg);
        // Two stones put 20 into the second value and take 2 of item "8".
        var filled = (AmbitMsg)Send(NetworkCmd.NC_MSG_AMBIT_BLESSING, "$id", cookie, "num", "2");
        Assert.Equal(new[] { 0, 20 }, filled.data);
        Assert.Equal(2, filled.cache.item_sub["8"]);
        // After start, ambit reads {1, 0}.
        Assert.Equal(new[] { 1, 0 }, Send(NetworkCmd.NC_MSG_AMBIT_START, "$id", cookie).cache.info_set.ambit);
        // Five stones are refused with NotEnoughItem, while four are accepted and leave {1, 30}.
        Assert.Equal("NotEnoughItem", Send(NetworkCmd.NC_MSG_AMBIT_BLESSING, "$id", cookie, "num", "5").msg);
        Assert.Equal(new[] { 1, 30 }, ((AmbitMsg)Send(NetworkCmd.NC_MSG_AMBIT_BLESSING, "$id", cookie, "num", "4")).data);
    }

    [Fact]
    public void ElementLevelPaysItsRowUntilTheGoldRunsOut()
    {
        // A new Warrior is used so that its starting gold is the 10000 given in the file's header.
        string cookie = NewWarrior("Elemental");
        for (int lv = 1; lv <= 4; lv++)
        {
            var raised = (IntMsg)Send(NetworkCmd.NC_MSG_ELEMENT_ADD, "$id", cookie, "id", "1");
            Assert.Equal(1, raised.data);
            // The cost rises with each raise, 1000, 2000, 3000 and 4000, which sums to 10000, so
            // nothing is left after the fourth.
            Assert.Equal(1000 * lv, (int)raised.cache.info_sub["gb"]);
        }
        // With the gold spent, the fifth raise is refused with NotEnoughItem.
        var refused = Send(NetworkCmd.NC_MSG_ELEMENT_ADD, "$id", cookie, "id", "1");
        Assert.Equal("NotEnoughItem", refused.msg);
    }
}
