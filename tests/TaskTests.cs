// Tasks, daily tasks and achievements counted by the server stand-in from what the veteran does: a
// story stage won completes the first task, the day's battle and the first achievement, each
// claimed once through the program's own requests, and refused before it is done or a second time.
using System.Diagnostics;
using NetworkFrame;
using UnityEngine;
using Xunit;
using static Requests;

public class TaskTests : IClassFixture<ServerStandIn>
{
    private readonly string mCookie;

    public TaskTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
        mCookie = VeteranCookie();
    }

    private NetMsg Game(uint id, params string[] pairs)
    {
        var all = new string[pairs.Length + 2];
        all[0] = "$id";
        all[1] = mCookie;
        pairs.CopyTo(all, 2);
        return Send((NetworkCmd)id, all);
    }

    private const uint StageStart = (uint)NetworkCmd.NC_MSG_RISK_STAGE_CHALLENGE, StageResult = (uint)NetworkCmd.NC_MSG_RISK_STAGE_FINISH, DayTaskSubmit = (uint)NetworkCmd.NC_MSG_DAY_TASK_SUBMIT, AchieveSubmit = (uint)NetworkCmd.NC_MSG_ACHIEVEMENT_RECEIVE;

    [Fact]
    public void AStageWonCompletesTheFirstTaskTheDaysBattleAndAnAchievementEachClaimedOnce()
    {
        uint task = (uint)NetworkCmd.NC_MSG_TASK_RECEIVE;
        Assert.Equal("TaskNotDone", Game(task, "id", "1").msg);
        Assert.Equal("TaskNotDone", Game(DayTaskSubmit, "id", "1").msg);
        Assert.Equal("AchieveNotDone", Game(AchieveSubmit, "id", "101").msg);

        Assert.Equal(0, Game(StageStart, "id", "101").code);
        Assert.Equal(0, Game(StageResult, "id", "101").code);

        var claimed = (TaskData)Game(task, "id", "1");
        Assert.Equal(1000, claimed.cache.info_add["gb"]);
        Assert.Equal(2, claimed.data["1"].id);
        Assert.Equal("TaskNotDone", Game(task, "id", "1").msg);

        Assert.Equal(0, Game(DayTaskSubmit, "id", "1").code);
        Assert.Equal("TaskClaimed", Game(DayTaskSubmit, "id", "1").msg);
        // the week's battle is counted in the weekly record, and kept claimed there
        Assert.Equal("TaskNotDone", Game(DayTaskSubmit, "id", "4").msg);
        Assert.Equal(0, Game(DayTaskSubmit, "id", "5").code);
        Assert.Equal("TaskClaimed", Game(DayTaskSubmit, "id", "5").msg);
        Assert.Equal(1, Game(AchieveSubmit, "id", "101").cache.info_set.reward["101"]);
        Assert.Equal("AchieveClaimed", Game(AchieveSubmit, "id", "101").msg);
    }
}
