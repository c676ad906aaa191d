// The battle: a story stage started as its page starts it, against the server stand-in, loaded on
// the engine stand-in's frames by FightCenter until God's engine begins the fight, then left, its
// result reported; and the server's refusals of a stage run.
using System.Collections.Generic;
using System.Diagnostics;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;

// The boot scene stays for the class's fights, as the running program keeps it; it goes at the end.
public class BootScene : System.IDisposable
{
    public GameObject Boot;
    public UIHandler UI;

    public void Dispose()
    {
        if (UI != null) UI.ReleaseImmediately();
        if (Boot != null) Object.Destroy(Boot);
        EngineHost.RunFrame(0.05f);
    }
}

public class BattleTests : IClassFixture<ServerStandIn>, IClassFixture<BootScene>
{
    private readonly BootScene mBoot;

    public BattleTests(ServerStandIn server, BootScene boot)
    {
        mBoot = boot;
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
        StreamLoad.DownLoadUrl.ResBaseURL = server.Url;
    }

    static object Send(uint id, params string[] pairs)
    {
        var args = new NetworkArgument();
        for (int i = 0; i < pairs.Length; i += 2) args.AddParam(pairs[i], pairs[i + 1]);
        object reply = null;
        NetworkHandler.Instance.Request(id, args, (msgId, msg) => reply = msg);
        Run(() => reply != null, 10);
        Assert.NotNull(reply);
        return reply;
    }

    static void Run(System.Func<bool> until, double seconds)
    {
        var clock = Stopwatch.StartNew();
        while (!until() && clock.Elapsed.TotalSeconds < seconds) EngineHost.RunFrame(0.05f);
    }

    static string ServerData()
    {
        string dir = System.AppContext.BaseDirectory;
        while (!System.IO.Directory.Exists(System.IO.Path.Combine(dir, "stubs", "Server"))) dir = System.IO.Path.GetDirectoryName(dir);
        return System.IO.Path.Combine(dir, "stubs", "Server");
    }

    // A role of its own, checked in as the login does.
    static void CheckIn(string name)
    {
        StaticDatar.Release();
        StaticDatar.G.Init(System.IO.File.ReadAllText(System.IO.Directory.GetFiles(System.IO.Path.Combine(ServerData(), "data"), "StaticData_*")[0]));
        Send((uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER, "username", name, "password", "secret");
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", name, "password", "secret");
        Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, "sid", "1", "oid", token.data.oid);
        var role = (CreateMsg)Send((uint)NetworkCmd.NC_MSG_CREATE, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1");
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, "uid", role.data._id, "oid", token.data.oid, "token", token.data.token);
        // What GameInfo.SetInfo keeps of it, short of the guide (which waits for the boot's GameLogical).
        GameInfo.UserInfo = new UserData();
        GameInfo.UserInfo.Update(checkin);
        GameInfo.UID = GameInfo.UserInfo.UID;
        GameInfo.Cookie = GameInfo.UserInfo.Cookie;
        FightServerTimer.Instance.Init(checkin.time);
    }

    // Checks in, loads the boot scene (and what its GameRouter.LoadGame sets up beside it), and
    // challenges stage 101 from its page; runs frames until God's engine begins the fight.
    void StartStage(string name)
    {
        CheckIn(name);
        if (mBoot.Boot == null)
        {
            Single<UIHandler>.Instance = mBoot.UI = new UIHandler();
            mBoot.Boot = Object.Instantiate(Resources.Load<GameObject>("Scenes/Boot"));
            foreach (string unit in new[] { "GameMain", "AvatarBank", "SkillHelpMo" })
                Single<UIHandler>.Instance.GetUnitInstance(unit, mBoot.Boot.transform, Vector3.one);
        }
        var page = Single<UIHandler>.Instance.ShowPage<RiskDetailPage>();
        page.SetInfo(StaticDatar.G.m_stage_dic[101], 0);
        page.Chanllenge();
        Run(() => Single<FightState>.Instance.InFight, 30);
    }

    static void EndStage()
    {
        if (Single<FightState>.Instance.InFight) FightCenter.GetSingle().Lobby(false);
        StaticDatar.Release();
    }

    [Fact]
    public void AStoryStageStartedFromItsPageBeginsItsFightAndReportsItsResult()
    {
        StartStage("fighter");
        try
        {
            Assert.True(Single<FightState>.Instance.InFight);
            Assert.Equal(101, Single<RiskState>.Instance.CurrentStageID);
            Assert.Equal(FightType.STORY, Single<FightState>.Instance.currentFightType);
            List<CoreSprite> sprites = God.GetSingle().GetEngine().Core.GetSpriteList();
            Assert.Contains(sprites, s => s.GetTeam() && s.GetRawInfo().m_type == SpriteType.SELF && s.GetHp() > 0);
            Assert.Contains(sprites, s => !s.GetTeam() && s.GetRawInfo().IsMonster() && s.GetHp() > 0);
            Assert.True(Single<UIHandler>.Instance.GetPage("FightPage").activeSelf);

            // Leaving the fight sends its result; the stage's gold comes back in the reply.
            long gold = GameInfo.UserInfo.Gold;
            FightCenter.GetSingle().QuitFight();
            Run(() => Single<FightState>.Instance.currentFightType == FightType.IDLE, 10);
            Assert.False(Single<FightState>.Instance.InFight);
            Assert.Equal(gold + StaticDatar.G.m_stage_dic[101].gb, GameInfo.UserInfo.Gold);
        }
        finally
        {
            EndStage();
        }
    }

    [Fact]
    public void DamageLowersHitPointsAndTheLastEnemyFallingWinsTheFight()
    {
        StartStage("winner");
        try
        {
            CoreEngine core = God.GetSingle().GetEngine().Core;
            CoreSprite hero = core.GetSpriteList().Find(s => s.GetTeam());
            CoreSprite monster = core.GetSpriteList().Find(s => !s.GetTeam());
            var actions = new List<IAction>();
            core.HpChange(monster.GetID(), -100, monster.GetHp() - 100, AttackState.NORMAL, hero.GetID(), actions, Vector3.zero, true, false);
            Assert.Equal(monster.GetMaxHp() - 100, monster.GetHp());
            Assert.False(Single<FightState>.Instance.WinTeam);
            Assert.DoesNotContain(actions, a => a is RaGameOver);

            core.HpChange(monster.GetID(), -monster.GetMaxHp(), 0, AttackState.NORMAL, hero.GetID(), actions, Vector3.zero, true, false);
            Assert.Equal(0, monster.GetHp());
            Assert.True(Single<FightState>.Instance.WinTeam);
            Assert.Contains(actions, a => a is RaGameOver);
            Assert.Equal(hero.GetMaxHp(), hero.GetHp());

            // A dead sprite takes no more damage and the fight does not end twice.
            int over = actions.FindAll(a => a is RaGameOver).Count;
            core.HpChange(monster.GetID(), -10, 0, AttackState.NORMAL, hero.GetID(), actions, Vector3.zero, true, false);
            Assert.Equal(over, actions.FindAll(a => a is RaGameOver).Count);
        }
        finally
        {
            EndStage();
        }
    }

    [Fact]
    public void TheServerRefusesAStageRunPastTheDaysRunsOrAnUnknownStage()
    {
        CheckIn("runner");
        Assert.NotNull(Send(112003u, "$id", GameInfo.Cookie, "id", "102"));
        Send(112004u, "$id", GameInfo.Cookie, "id", "102", "logs", "{}");
        Assert.Equal(902, Refused(112003u, "$id", GameInfo.Cookie, "id", "102").code);
        Assert.Equal(901, Refused(112004u, "$id", GameInfo.Cookie, "id", "999").code);
        StaticDatar.Release();
    }

    static NetMsg Refused(uint id, params string[] pairs)
    {
        var args = new NetworkArgument();
        for (int i = 0; i < pairs.Length; i += 2) args.AddParam(pairs[i], pairs[i + 1]);
        object error = null;
        NetworkHandler.Instance.Request(id, args, (msgId, msg) => { }, (msgId, err) => error = err);
        Run(() => error != null, 10);
        return Assert.IsAssignableFrom<NetMsg>(error);
    }
}
