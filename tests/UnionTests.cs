// The union jobs through the program's own requests against the server stand-in, with two roles:
// the seeded veteran creates a union on its page (an empty name refused) at its cost as its leader,
// a new role finds it and applies, the leader approves and both see two members; a role under the
// level, or already in a union, is refused; the leader sets the member's duty and the notice, which a
// member without the duty may not; a member prays, paying the row's cost for its items, once a day; a
// member's task won counts for the union, whose reward row is taken once; the task page then counts
// toward the next row and still opens when all of the day's tasks are won.
using System.Diagnostics;
using System.Linq;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;
using static Requests;

public class UnionTests : IClassFixture<ServerStandIn>
{
    public UnionTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    // The veteran's union with a new member, made once for the tests of the class.
    static (int club, string member)? founded;

    static (int club, string member) TwoMembers()
    {
        if (founded != null) return founded.Value;
        // founded on the create page, which refuses an empty name with the name's text and pays at once
        UIHandler ui = MainPageTests.LoadStaticData();
        GameInfo.UserInfo = new UserData();
        GameInfo.UserInfo.Update(new CheckinMsg { data = CheckIn("veteran", "vet1234") });
        long diamonds = GameInfo.GetCount(10001);
        ui.ShowPage("UnionCreatePage");
        var create = ui.GetPage("UnionCreatePage").GetComponent<UnionCreatePage>();
        create.OnCreate();
        Assert.Equal(Localization.Get("NameError"), Object.FindObjectOfType<PopView>().tip.text);
        create.nameInput.value = "Knights";
        create.OnCreate();
        var clock = Stopwatch.StartNew();
        while ((GameInfo.UserInfo.club == null || GameInfo.UserInfo.club.id == 0) && clock.Elapsed.TotalSeconds < 10) EngineHost.RunFrame(0.02f);
        var club = GameInfo.UserInfo.club;
        Assert.Equal(9, club.level);
        Assert.Equal(diamonds - 100, GameInfo.GetCount(10001));
        Assert.Equal(club.id, CheckIn("veteran", "vet1234").club.id);
        ui.ReleaseImmediately();

        string squire = NewRole("squire");
        Assert.Equal("LevelLimit", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_CREATE, true, "$id", GameInfo.Cookie, "name", "Squires")).msg);
        var found = ((UnionListMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_SEARCH, false, "$id", GameInfo.Cookie, "name", "Knig")).data.Single();
        Assert.Equal(1, found.member);
        Send((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYCREATE, false, "$id", GameInfo.Cookie, "id", found._id.ToString());

        CheckIn("veteran", "vet1234");
        var applies = ((UnionMemApplyMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYLIST, false, "$id", GameInfo.Cookie)).data;
        Assert.Equal(squire, applies.Single()._id);
        Send((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYREMOVE, false, "$id", GameInfo.Cookie, "userid", squire, "accept", "1");
        Assert.Equal(2, ((UnionMemberMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_MEMBER, false, "$id", GameInfo.Cookie, "id", club.id.ToString())).data.rows.Count);

        Assert.Equal(club.id, CheckIn("squire", "secret", squire).club.id);
        Assert.Equal(2, ((UnionMemberMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_MEMBER, false, "$id", GameInfo.Cookie, "id", club.id.ToString())).data.rows.Count);
        Assert.Equal(2, ((UnionMainMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_DATA, false, "$id", GameInfo.Cookie, "id", club.id.ToString())).data.member);
        Assert.Equal("InClub", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYCREATE, true, "$id", GameInfo.Cookie, "id", found._id.ToString())).msg);
        Assert.Equal("NoRight", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYREMOVE, true, "$id", GameInfo.Cookie, "userid", squire, "accept", "1")).msg);
        founded = (club.id, squire);
        return founded.Value;
    }

    [Fact]
    public void ALeaderCreatesAUnionAndApprovesARoleThatFoundIt()
    {
        var (club, member) = TwoMembers();
        CheckIn("veteran", "vet1234");
        Assert.Equal(2, ((UnionMemberMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_MEMBER, false, "$id", GameInfo.Cookie, "id", club.ToString())).data.rows.Count);
    }

    [Fact]
    public void TheLeaderSetsADutyAndTheNoticeThatAMemberMayNot()
    {
        var (club, member) = TwoMembers();
        CheckIn("veteran", "vet1234");
        Send((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_DUTY, false, "$id", GameInfo.Cookie, "userid", member, "level", "8");
        Send((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_NEWS, false, "$id", GameInfo.Cookie, "msg", "Raid at eight", "id", club.ToString());
        var data = ((UnionMainMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_DATA, false, "$id", GameInfo.Cookie, "id", club.ToString())).data;
        Assert.Equal("Raid at eight", data.news);
        var rows = ((UnionMemberMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_MEMBER, false, "$id", GameInfo.Cookie)).data.rows;
        Assert.Equal(8, rows.Single(m => m._id == member).club.level);
        Send((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_DUTY, false, "$id", GameInfo.Cookie, "userid", member, "level", "0");
        CheckIn("squire", "secret", member);
        Assert.Equal("NoRight", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_NEWS, true, "$id", GameInfo.Cookie, "msg", "Mine")).msg);
    }

    // The member list's last login (as UnionMemberNode shows it) counts in the server's time as
    // ServerTime runs, whatever the machine's zone: the leader, just checked in, reads a minute ago.
    [Fact]
    public void AMemberWhoHasJustLoggedInReadsMinutesAgo()
    {
        TwoMembers();
        CheckIn("veteran", "vet1234");
        ServerTime.Instance.Init(System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        var rows = ((UnionMemberMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_MEMBER, false, "$id", GameInfo.Cookie)).data.rows;
        Assert.Equal(Localization.Get("MinutesAgo", 1), Utility.LastLoginToString(rows.Single(m => m.name == "Veteran").login));
        Assert.Equal(Localization.Get("HoursAgo", 3), Utility.LastLoginToString(rows[0].login - 3 * 3600));
    }

    [Fact]
    public void AMemberPraysPayingTheRowsCostForItsItemsOnceADay()
    {
        var (_, member) = TwoMembers();
        var before = CheckIn("squire", "secret", member);
        Send((uint)NetworkCmd.NC_MSG_CLUB_AWARD_PRAY, false, "$id", GameInfo.Cookie, "id", "1");
        var after = CheckIn("squire", "secret", member);
        Assert.Equal(1000, System.Convert.ToInt32(before["gb"]) - System.Convert.ToInt32(after["gb"]));
        Assert.Equal(1, after.item["4"] - (before.item.ContainsKey("4") ? before.item["4"] : 0));
        Assert.Equal("squire", ((PrayListMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_PRAY_LIST, false, "$id", GameInfo.Cookie)).data[0].name);
        Assert.Equal("PrayTimesLimit", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_AWARD_PRAY, true, "$id", GameInfo.Cookie, "id", "1")).msg);
    }

    [Fact]
    public void AUnionTaskWonGivesTheRewardRowOnce()
    {
        var (_, member) = TwoMembers();
        CheckIn("squire", "secret", member);
        Assert.Equal("TaskNotFinish", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_TASK_REWARD, true, "$id", GameInfo.Cookie, "id", "1")).msg);
        var tasks = ((ClubTaskMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_TASK_DATA, false, "$id", GameInfo.Cookie, "refresh", "0")).data;
        Assert.Equal("TaskNotExist", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_TASK_START, true, "$id", GameInfo.Cookie, "id", "99", "user", "")).msg);
        Send((uint)NetworkCmd.NC_MSG_CLUB_TASK_START, false, "$id", GameInfo.Cookie, "id", tasks.taskList[0].ToString(), "user", "");
        Send((uint)NetworkCmd.NC_MSG_CLUB_TASK_RESULT, false, "$id", GameInfo.Cookie);
        var before = CheckIn("squire", "secret", member);
        Assert.Equal(tasks.clubTask + 1, ((ClubTaskMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_TASK_DATA, false, "$id", GameInfo.Cookie, "refresh", "0")).data.clubTask);
        Send((uint)NetworkCmd.NC_MSG_CLUB_TASK_REWARD, false, "$id", GameInfo.Cookie, "id", "1");
        var after = CheckIn("squire", "secret", member);
        Assert.Equal(2000, System.Convert.ToInt32(after["gb"]) - System.Convert.ToInt32(before["gb"]));
        Assert.Equal("RewardReceived", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_TASK_REWARD, true, "$id", GameInfo.Cookie, "id", "1")).msg);

        // the task page then counts toward the next row, and reads the day's list once all of it is won
        UIHandler ui = MainPageTests.LoadStaticData();
        GameInfo.UserInfo = new UserData();
        GameInfo.UserInfo.Update(new CheckinMsg { data = after });
        ui.PreLoadPage("UnionTaskPage", null, true);
        var page = ui.GetPage("UnionTaskPage").GetComponent<UnionTaskPage>();
        var logged = new System.Collections.Generic.List<LogType>();
        Application.LogCallback log = (text, stack, type) => logged.Add(type);
        Application.logMessageReceived += log;
        try
        {
            page.GetTaskList(0);
            var clock = Stopwatch.StartNew();
            while (page.progress_val_label.text != "1/3" && clock.Elapsed.TotalSeconds < 10) EngineHost.RunFrame(0.02f);
            Assert.Equal("1/3", page.progress_val_label.text);
            foreach (int task in tasks.taskList.Skip(1))
            {
                Send((uint)NetworkCmd.NC_MSG_CLUB_TASK_START, false, "$id", GameInfo.Cookie, "id", task.ToString(), "user", "");
                Send((uint)NetworkCmd.NC_MSG_CLUB_TASK_RESULT, false, "$id", GameInfo.Cookie);
            }
            page.GetTaskList(0);
            while (page.progress_val_label.text != "3/3" && clock.Elapsed.TotalSeconds < 20) EngineHost.RunFrame(0.02f);
            Assert.Equal("3/3", page.progress_val_label.text);
            Assert.DoesNotContain(LogType.Exception, logged);
        }
        finally
        {
            Application.logMessageReceived -= log;
            ui.ReleaseImmediately();
        }
    }
}
