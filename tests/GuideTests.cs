// A new role's guide on the served static data: its first stage won is the pass that opens the
// wish, whose plot is told line by line and skipped; the forced guide's last step keeps the guide's
// end through /user/guide, so that the next check-in starts at the next system's guide. Level 2
// opens the equipment, whose guide tells its plot and points at its button, and is kept done.
using System;
using System.Diagnostics;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;
using static Requests;

public class GuideTests : IClassFixture<ServerStandIn>
{
    public GuideTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    private const uint StageStart = (uint)NetworkCmd.NC_MSG_RISK_STAGE_CHALLENGE, StageResult = (uint)NetworkCmd.NC_MSG_RISK_STAGE_FINISH;

    [Fact]
    public void AFirstStageWonOpensTheWishAndLevelTwoTheEquipmentsGuideEachPlotSkippedAndEachGuidesEndKept()
    {
        UIHandler ui = MainPageTests.LoadStaticData();
        GuideCenter guide = Single<GuideCenter>.Instance;
        Single<GuideCenter>.Instance = new GuideCenter();
        GameObject boot = new GameObject("Boot");
        boot.SetActive(false);
        // the boot's logic, which the guide reads its test step from, kept from starting the game
        var bootLogic = typeof(MonoSingle<GameLogical>).GetField("mInstance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        bootLogic.SetValue(null, boot.AddComponent<GameLogical>());
        string name = "guide" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Send(NetworkCmd.NC_MSG_PLATFROM_REGISTER, "username", name, "password", "secret");
        var token = (ServerToken)Send(NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", name, "password", "secret");
        Send(NetworkCmd.NC_MSG_SERVER_ROLE_LIST, "sid", "1", "oid", token.data.oid);
        var created = (CreateMsg)Send(NetworkCmd.NC_MSG_CREATE, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1");
        Func<CheckinMsg> checkIn = () => (CheckinMsg)Send(NetworkCmd.NC_MSG_CHECKIN, "uid", created.data._id, "oid", token.data.oid, "token", token.data.token);
        CheckinMsg checkin = checkIn();
        GameInfo.UserInfo = new UserData();
        GameInfo.UserInfo.Update(checkin);
        GameInfo.Cookie = (string)checkin.data["cookie"];
        Single<GuideCenter>.Instance.Init(checkin.data.guide);
        Assert.True(Single<GuideCenter>.Instance.IsInForceGuide);

        // the first stage won raises the top passed stage, and its first pass opens the wish
        Send((NetworkCmd)StageStart, "$id", GameInfo.Cookie, "id", "101");
        GameInfo.SyncUserDataAndGetResult(Send((NetworkCmd)StageResult, "$id", GameInfo.Cookie, "id", "101").cache, true, false, false);
        Assert.Equal(101, Single<RiskState>.Instance.TopPassStageID);
        Single<RiskState>.Instance.isFirstChallenge = true;
        Single<GuideCenter>.Instance.CheckNewOpen();
        Single<RiskState>.Instance.isFirstChallenge = false;
        Assert.Equal(new[] { 63 }, Single<GuideCenter>.Instance.openid.ToArray());

        // the wish's plot tells its first line, and its skip button ends it
        bool ended = false;
        PlotControl.Instance.SetInfo(30000, () => ended = true, true);
        GameObject plot = ui.GetControl("PlotControl");
        Assert.Equal(StaticDatar.G.m_guidePlot_list.Find(p => p.id == 30001).chat, plot.transform.Find("ChatLabel").GetComponent<UILabel>().text);
        UIEventListener.Get(plot.transform.Find("SkipButton").gameObject).onClick(null);
        Assert.True(ended);
        Assert.False(plot.activeSelf);

        // back on the main page the forced guide ends, and the next check-in starts at the guide of
        // the next system, which waits for its level
        Single<GuideCenter>.Instance.SetStep(3);
        Single<GuideCenter>.Instance.NextStep();
        Assert.False(Single<GuideCenter>.Instance.IsInForceGuide);
        Assert.Equal(5, Single<GuideCenter>.Instance.curStep);
        var clock = Stopwatch.StartNew();
        string kept = null;
        while (kept != "5-4" && clock.Elapsed.TotalSeconds < 10)
        {
            EngineHost.RunFrame(0.02f);
            kept = checkIn().data.guide;
        }
        Assert.Equal("5-4", kept);

        // the first task's experience brings level 2, which opens the equipment: its guide starts as
        // the main page's animations end, tells its plot (skipped), then points at the button it names
        Transform uiRoot = (GameObject.Find("UI Root") ?? new GameObject("UI Root")).transform;
        GameObject mainPage = new GameObject("MainPage");
        mainPage.transform.parent = uiRoot;
        GameObject button = new GameObject("MenuNodeQiangHua");
        button.transform.parent = new GameObject("CultivateBoard").transform;
        button.transform.parent.parent = mainPage.transform;
        bool opened = false;
        EventDelegate.Set(button.AddComponent<UIButton>().onClick, () => opened = true);
        GameInfo.Cookie = (string)checkIn().data["cookie"];
        GameInfo.SyncUserDataAndGetResult(Send(NetworkCmd.NC_MSG_TASK_RECEIVE, "$id", GameInfo.Cookie, "id", "1").cache, true, false, false);
        Assert.Equal(2, GameInfo.UserInfo.Level);
        Single<GuideCenter>.Instance.CheckLevelUp();
        Assert.Contains(22, Single<GuideCenter>.Instance.openid);
        Assert.Equal("LevelUpPage", ui.CurrentPageName);
        ui.HidePage("LevelUpPage");
        Single<GuideCenter>.Instance.CheckPoint("EndAni");
        Assert.Equal(StaticDatar.G.m_guidePlot_list.Find(p => p.id == 22001).chat, plot.transform.Find("ChatLabel").GetComponent<UILabel>().text);
        UIEventListener.Get(plot.transform.Find("SkipButton").gameObject).onClick(null);
        UIButton pointer = GuideControl.Instance.root.GetComponentInChildren<UIButton>();
        Assert.Equal("Your equipment can be levelled up here.", GuideControl.Instance.dialog.transform.Find("Label").GetComponent<UILabel>().text);
        EventDelegate.Execute(pointer.onClick);
        Assert.True(opened);
        Assert.False(Single<GuideCenter>.Instance.IsInGuide);
        clock.Restart();
        while (kept != "8-7" && clock.Elapsed.TotalSeconds < 10)
        {
            EngineHost.RunFrame(0.02f);
            kept = checkIn().data.guide;
        }
        Assert.Equal("8-7", kept);
        UnityEngine.Object.Destroy(mainPage);
        ui.ReleaseImmediately();
        bootLogic.SetValue(null, null);
        Single<GuideCenter>.Instance = guide;
        UnityEngine.Object.Destroy(boot);
        EngineHost.RunFrame(0.01f);
    }

    [Fact]
    public void TheOpeningBattlesEndTellsTheServedGuideStoryLineByLineThenGoesOn()
    {
        UIHandler ui = MainPageTests.LoadStaticData();
        bool ended = false;
        // as FirstBattleController.Finished shows it, its call back leading to the role's creation
        ui.ShowControl("StoryControl&0", go => go.GetComponent<StoryControl>().SetCallBack(() => ended = true));
        GameObject story = ui.GetControl("StoryControl");
        UILabel line = story.transform.Find("InfoLabel").GetComponent<UILabel>();
        Assert.Equal("Welcome, hero.", line.text);
        UIEventListener.Get(story).onClick(null);
        Assert.Equal("The land needs you.", line.text);
        UIEventListener.Get(story).onClick(null);
        Assert.False(ended);
        UIEventListener.Get(story).onClick(null);
        Assert.True(ended);
        Assert.False(story.activeSelf);
        ui.ReleaseImmediately();
    }
}
