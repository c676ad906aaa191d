// The battle: a story stage challenged from its page against the server stand-in, fought on the
// engine stand-in's frames with the program's own auto-fight until its win page (by a hero of each
// class), the result sent to the server; then the rules it rests on: the hero off auto does not
// strike, quitting reports the result, damage and death end the fight, a hit fires the talents that
// name the struck side and its life steal heals past the caster's shield, the develop settings' run map
// fights on auto and their AI switches leave monsters or teammates idle, and the server refuses runs
// past the day's. A new account's opening battle won on auto tells its story, then opens the role
// creation. A team room's page opened after a last room seats and posts its room, its begin
// button off until the battlefield's second player, and an invitation line's button on the chat page
// seats the player in its room; a battlefield's result button leads back. A move's sync message
// keeps its place under a comma-decimal locale.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("BattleRunsLast", "tests")]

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

// A battle leaves its world running on the engine stand-in's frames, so its class runs last.
public class BattleRunsLast : ITestCollectionOrderer
{
    public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
    {
        return System.Linq.Enumerable.OrderBy(collections, c => c.DisplayName.EndsWith(" BattleTests") ? 1 : 0);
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

    // A role of its own, or the seeded veteran's, checked in as the login does.
    static void CheckIn(string name, string zhiye = "1")
    {
        StaticDatar.Release();
        StaticDatar.G.Init(DataStaticTests.ServedData());
        ServerToken token;
        string uid;
        if (name == "veteran")
        {
            token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", name, "password", "vet1234");
            uid = token.data.login.uid;
        }
        else
        {
            Send((uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER, "username", name, "password", "secret");
            token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", name, "password", "secret");
            Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, "sid", "1", "oid", token.data.oid);
            uid = ((CreateMsg)Send((uint)NetworkCmd.NC_MSG_CREATE, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", zhiye)).data._id;
        }
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, "uid", uid, "oid", token.data.oid, "token", token.data.token);
        // What GameInfo.SetInfo keeps of it, short of the guide (which waits for the boot's GameLogical).
        GameInfo.UserInfo = new UserData();
        GameInfo.UserInfo.Update(checkin);
        GameInfo.UID = GameInfo.UserInfo.UID;
        GameInfo.Cookie = GameInfo.UserInfo.Cookie;
        FightServerTimer.Instance.Init(checkin.time);
    }

    // Checks in, loads the boot scene (and what its GameRouter.LoadGame sets up beside it), and
    // challenges stage 101 from its page; runs frames until God's engine begins the fight.
    void StartStage(string name, string zhiye = "1", System.Action ready = null)
    {
        // The fight that the test before left ends on the frames after (R3Engine.Go starts none while one is on).
        Frames(200);
        CheckIn(name, zhiye);
        if (ready != null) ready();
        Boot();
        var page = Single<UIHandler>.Instance.ShowPage<RiskDetailPage>();
        page.SetInfo(StaticDatar.G.m_stage_dic[101], 0);
        page.Chanllenge();
        Single<FightState>.Instance.IsAutoFight = false;
        Run(() => Single<FightState>.Instance.InFight, 30);
    }

    void Boot()
    {
        if (mBoot.Boot == null)
        {
            Single<UIHandler>.Instance = mBoot.UI = new UIHandler();
            mBoot.Boot = Object.Instantiate(Resources.Load<GameObject>("Scenes/Boot"));
            foreach (string unit in new[] { "GameMain", "AvatarBank", "SkillHelpMo" })
                Single<UIHandler>.Instance.GetUnitInstance(unit, mBoot.Boot.transform, Vector3.one);
        }
    }

    // The fight's first sprite on the player's side (true) or the other.
    static CoreSprite Fighter(bool team)
    {
        return God.GetSingle().GetEngine().Core.GetSpriteList().Find(s => s.GetTeam() == team);
    }

    // A stage's fight around the body; the fight is left and the static data released after it.
    void InStage(string name, System.Action body, string zhiye = "1", System.Action ready = null)
    {
        StartStage(name, zhiye, ready);
        try
        {
            body();
        }
        finally
        {
            if (Single<FightState>.Instance.InFight) FightCenter.GetSingle().Lobby(false);
            StaticDatar.Release();
        }
    }

    [Fact]
    public void AStoryStageFoughtOnAutoEndsOnItsWinPageWithItsRewards()
    {
        InStage("fighter", () =>
        {
            Assert.True(Single<FightState>.Instance.InFight);
            Assert.Equal(FightType.STORY, Single<FightState>.Instance.currentFightType);
            Assert.True(Single<UIHandler>.Instance.GetPage("FightPage").activeSelf);
            long gold = GameInfo.UserInfo.Gold;
            // A Mage's hero fights on auto by its class's tree (AutoFightAI5), with its own skills.
            Assert.Equal(5, Fighter(true).GetRawInfo().sid);
            Assert.All(Fighter(true).GetSkillList(), skill => Assert.Equal(5, skill.GetId() / 10000));

            God.GetSingle().GetEngine().Clienter.GetFightPage().GuideAuto();
            Run(() => Single<UIHandler>.Instance.GetPage("SinPveWinPage") is GameObject win && win.activeSelf || Single<UIHandler>.Instance.GetPage("SinPveLosePage") is GameObject lost && lost.activeSelf, 60);

            List<CoreSprite> sprites = God.GetSingle().GetEngine().Core.GetSpriteList();
            Assert.True(Single<FightState>.Instance.WinTeam);
            Assert.True(Single<UIHandler>.Instance.GetPage("SinPveWinPage").activeSelf);
            Assert.Contains(sprites, s => !s.GetTeam() && s.GetHp() == 0);
            Assert.Contains(sprites, s => s.GetTeam() && s.GetHp() > 0 && s.GetHp() < s.GetMaxHp());
            // The fight's report carries the damage that the hero's side dealt, skill by skill.
            int dealt = Single<FightState>.Instance.FightReport.player_list.SelectMany(p => p.skill_list).SelectMany(k => k.damage_list).Sum(d => d.damage);
            Assert.True(dealt > 0);
            Assert.Equal(Single<FightState>.Instance.tongji_list.Sum(t => (int)t.hurt), dealt);
            // The result went to the server: the stage's gold came back, the run is counted.
            Assert.Equal(gold + StaticDatar.G.m_stage_dic[101].gb, GameInfo.UserInfo.Gold);
            Assert.Contains(GameInfo.UserInfo.record.stage, run => run[0] == 101 && run[1] == 1);
            Assert.Equal(101, Single<RiskState>.Instance.LastFightStageID);
        }, "5");
    }

    [Fact]
    public void AHeroOfEachClassWinsAStoryStageOnAutoWithItsOwnSkills()
    {
        for (int zhiye = 1; zhiye <= 6; zhiye++)
        {
            InStage("class" + zhiye, () =>
            {
                Assert.False(Single<UIHandler>.Instance.GetPage("SinPveWinPage") is GameObject shown && shown.activeSelf);
                Assert.Equal(zhiye, Fighter(true).GetRawInfo().sid);
                Assert.All(Fighter(true).GetSkillList(), skill => Assert.Equal(zhiye, skill.GetId() / 10000));
                God.GetSingle().GetEngine().Clienter.GetFightPage().GuideAuto();
                Run(() => Single<UIHandler>.Instance.GetPage("SinPveWinPage") is GameObject win && win.activeSelf, 60);
                Assert.True(Single<FightState>.Instance.WinTeam);
                Assert.DoesNotContain(God.GetSingle().GetEngine().Core.GetSpriteList(), s => !s.GetTeam() && s.GetHp() > 0);
            }, zhiye.ToString());
        }
    }

    [Fact]
    public void WithoutAutoFightTheHeroLeftAloneFallsAndTheLossPageShows()
    {
        InStage("idler", () =>
        {
            CoreSprite hero = Fighter(true), monster = Fighter(false);
            // The monster sees the hero and strikes; the hero, not on auto, waits for its player
            // and falls: the fight is lost, with no result sent.
            long gold = GameInfo.UserInfo.Gold;
            // Over the battle connection the player's own hero sends its moves on auto alone.
            Assert.False(AIHelper.SendMasterMsg(hero));
            Single<FightState>.Instance.IsAutoFight = true;
            Assert.True(AIHelper.SendMasterMsg(hero));
            Single<FightState>.Instance.IsAutoFight = false;
            Run(() => Single<UIHandler>.Instance.GetPage("SinPveLosePage") != null, 60);
            Assert.Equal(0, hero.GetHp());
            Assert.Equal(monster.GetMaxHp(), monster.GetHp());
            Assert.False(Single<FightState>.Instance.WinTeam);
            Assert.True(Single<UIHandler>.Instance.GetPage("SinPveLosePage").activeSelf);
            Assert.Equal(gold, GameInfo.UserInfo.Gold);
        });
    }

    // The develop settings (the login page's Setting panel): a fight begun with the run map on is
    // wanted on auto and starts on auto, as the fight page's auto button turns it on; with the
    // monster AI off the stage's monster stands idle and strikes nothing; with the team AI off a
    // teammate of a fight on this client gets no AI, and with it on, the hero's auto AI.
    [Fact]
    public void TheDevelopSettingsStartARunMapFightOnAutoAndLeaveMonstersOrTeammatesSwitchedOffIdle()
    {
        DebugConfiger debug = DebugConfiger.GetSingle();
        debug.SetMonsterAI(false, false);
        debug.SetRunMap(true);
        try
        {
            InStage("develop", () =>
            {
                // The run map's page presses the result's OK and challenges the next stage by itself: off once the fight is on.
                debug.SetRunMap(false);
                CoreSprite hero = Fighter(true), monster = Fighter(false);
                Run(() => Single<UIHandler>.Instance.GetPage("SinPveWinPage") is GameObject win && win.activeSelf, 60);
                Assert.True(Single<FightState>.Instance.IsAutoFight);
                Assert.True(Single<FightState>.Instance.WinTeam);
                Assert.Equal(0, monster.GetHp());
                Assert.Equal(hero.GetMaxHp(), hero.GetHp());

                R3HeroInfo mate = new R3HeroInfo(string.Empty, StaticDatar.G.m_NClass_dic[2], GameInfo.UserInfo.attr);
                Assert.Equal(SpriteType.TEAMMATE, mate.m_type);
                Assert.Single(new CoreEngine(new List<R3HeroInfo> { mate }).GetAiBrain().GetAiList());
                debug.SetTeamAI(false);
                Assert.Empty(new CoreEngine(new List<R3HeroInfo> { mate }).GetAiBrain().GetAiList());
            });
        }
        finally
        {
            debug.SetRunMap(false);
            debug.SetMonsterAI(true, false);
            debug.SetTeamAI(true);
            Single<FightState>.Instance.IsWantAutoFight = false;
            Single<FightState>.Instance.IsAutoFight = false;
        }
    }

    // A new account's opening battle, not skipped, fought on auto: as the monster falls it ends with
    // no report (no role yet to rate), the skip button goes, the story control tells its lines a touch
    // each, then the role creation page opens with the fight released.
    [Fact]
    public void ANewAccountsOpeningBattleWonOnAutoTellsItsStoryThenOpensTheRoleCreation()
    {
        Frames(200);
        StaticDatar.Release();
        StaticDatar.G.Init(DataStaticTests.ServedData());
        GameInfo.UserInfo = new UserData();
        Boot();
        UIHandler ui = Single<UIHandler>.Instance;
        try
        {
            FirstBattleHelper.FirstBattle();
            Run(() => Single<FightState>.Instance.InFight, 30);
            Assert.NotNull(GameObject.Find("FirstBattleStoryControl"));
            God.GetSingle().GetEngine().Clienter.GetFightPage().GuideAuto();
            Run(() => ui.GetControl("StoryControl") is GameObject shown && shown.activeSelf, 60);
            GameObject story = ui.GetControl("StoryControl");
            Assert.True(story.activeSelf);
            Assert.False(Single<FightState>.Instance.InFight);
            Assert.Null(GameObject.Find("FirstBattleStoryControl"));
            Assert.Equal("Welcome, hero.", story.transform.Find("InfoLabel").GetComponent<UILabel>().text);
            UIEventListener.Get(story).onClick(null);
            UIEventListener.Get(story).onClick(null);
            Assert.NotEqual("SelectRolePage", ui.CurrentPageName);
            UIEventListener.Get(story).onClick(null);
            Assert.False(story.activeSelf);
            Assert.Equal("SelectRolePage", ui.CurrentPageName);
        }
        finally
        {
            FirstBattleHelper.InFirstBattle = false;
            StaticDatar.Release();
        }
    }

    // A union raid's solo fight from its detail page: the result's reply, not the HP read before the
    // fight, is the raid that the page shows after it.
    [Fact]
    public void ASoloRaidFightsResultReplacesTheRaidReadBeforeIt()
    {
        CheckIn("veteran");
        Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_CREATE, "$id", GameInfo.Cookie, "name", "Fighters", "icon", "1");
        Send((uint)NetworkCmd.NC_MSG_CLUB_AWARD_PRAY, "$id", GameInfo.Cookie, "id", "3");
        Send((uint)NetworkCmd.NC_MSG_CLUB_RAID_OPEN, "$id", GameInfo.Cookie, "cid", "1", "reset", "0");
        Single<UnionInfo>.Instance.union = ((UnionMainMsg)Send((uint)NetworkCmd.NC_MSG_CLUB_MAIN_DATA, "$id", GameInfo.Cookie)).data;
        Boot();
        try
        {
            ClubCopyDetailPage page = null;
            Single<UIHandler>.Instance.ShowPage("ClubCopyDetailPage&1", go => page = go.GetComponent<ClubCopyDetailPage>());
            Run(() => page != null, 10);
            page.OnChallenge();
            Run(() => Single<FightState>.Instance.InFight, 30);
            Single<UnionInfo>.Instance.union.raid["1"].hp = 999;
            FightCenter.GetSingle().QuitFight();
            Run(() => Single<FightState>.Instance.currentFightType == FightType.IDLE, 10);
            Assert.Equal((1, 60), (Single<UnionInfo>.Instance.union.raid["1"].gkid, Single<UnionInfo>.Instance.union.raid["1"].hp));
        }
        finally
        {
            if (Single<FightState>.Instance.InFight) FightCenter.GetSingle().Lobby(false);
            Single<UnionInfo>.Instance.union = null;
            StaticDatar.Release();
        }
    }

    [Fact]
    public void ARoomPageOpenedAfterALastRoomSeatsItsRoomPostsItAndKeepsItsBeginOffUntilASecondPlayerJoins()
    {
        CheckIn("veteran");
        Boot();
        try
        {
            Single<SelectServerState>.Instance.CurUID = GameInfo.UID;
            Single<FightState>.Instance.currentFightType = FightType.ZHANCHANG;
            Single<ZhanChangState>.Instance.current_map = StaticDatar.G.m_battleMap_list[1];
            // The last room's leader is still marked as the next room's page opens.
            Single<FightState>.Instance.IsRoomMaster = true;
            RoomPage page = null;
            Single<UIHandler>.Instance.ShowPage("RoomPage", go => page = go.GetComponent<RoomPage>());
            // The room's join reply, as OnlineMgr hands it on.
            var room = new ElnoDor.Room { roomid = 7, gkid = 2 };
            room.players.Add(new ElnoDor.Player { playerid = GameInfo.UID, name = "Veteran", lv = 30 });
            page.JoinRoom(room, true);
            var rows = ((RoomMsg)Send((uint)NetworkCmd.NC_MSG_ROOM_PAGE, "$id", GameInfo.Cookie, "page", "0", "size", "20", "type", "9", "gkid", "2")).data.rows;
            Assert.Equal(("7", 1), (rows.Single().room, rows.Single().num));
            // The battlefield's one place a side wants a second player: the begin button's collider is off.
            Assert.False(page.m_begin_button.GetComponent<UIButton>().isEnabled);
            UICamera.Notify(page.m_begin_button, "OnClick", null);
            Assert.Null(Single<UIHandler>.Instance.GetPage("CuoHePage"));
            room.players.Add(new ElnoDor.Player { playerid = "other", name = "Other", lv = 1 });
            page.JoinRoom(room);
            Assert.True(page.m_begin_button.GetComponent<UIButton>().isEnabled);
        }
        finally
        {
            Send((uint)NetworkCmd.NC_MSG_ROOM_DELETE, "$id", GameInfo.Cookie);
            Single<FightState>.Instance.IsRoomMaster = false;
            Single<FightState>.Instance.currentFightType = FightType.IDLE;
            Single<UIHandler>.Instance.HidePage("RoomPage");
            StaticDatar.Release();
        }
    }

    // A dungeon room's invitation on the chat page's invitation tab: its line's button joins the room
    // that it names, whose page seats the player beside the leader, as the leader hears.
    [Fact]
    public void AnInvitationLinesButtonOnTheChatPageSeatsThePlayerInItsRoom()
    {
        CheckIn("veteran");
        Boot();
        using var leader = TeamTests.Connect();
        TeamTests.Write(leader, SocketMsgType.JOIN_ROOM_REQ, new ElnoDor.Message_JOIN_ROOM_REQ { gkid = 1, player = new ElnoDor.Player { playerid = "leader", name = "Leader" } });
        uint roomid = TeamTests.Notice(TeamTests.Until(leader, SocketMsgType.JOIN_ROOM_RESP, 1)).room.roomid;
        try
        {
            Single<SelectServerState>.Instance.ServerList = ((ServerMsg)Send((uint)NetworkCmd.NC_MSG_SERVER_LIST)).data.rows;
            Single<SelectServerState>.Instance.CurUID = GameInfo.UID;
            // The role's name, as the role page keeps it when the role is entered.
            GameInfo.Name = "Veteran";
            ChatPage chat = null;
            Single<UIHandler>.Instance.ShowPage("ChatPage&1", go => chat = go.GetComponent<ChatPage>());
            Run(() => chat != null && Single<ChatMsgData>.Instance.ActiveChatUnt == chat.chatUnit, 10);
            Single<ChatMsgData>.Instance.UpdateChats(new ChatInfo { cid = (int)CHANNEL.INVENTION, type = 4, uid = "leader", name = "Leader", msg = "join", args = (int)FightType.UNDER + "#" + roomid + "#1" });
            ChatInfoNode line = null;
            Run(() => (line = chat.GetComponentsInChildren<ChatInfoNode>().FirstOrDefault(n => n.msg.text == "join")) != null, 10);
            UICamera.Notify(line.MsgBtn, "OnClick", null);
            UILabel seat = null;
            Run(() => (seat = Single<UIHandler>.Instance.GetPage("RoomPage")?.transform.Find("m_pool_list/Seat1/mNameLabel").GetComponent<UILabel>()) != null && seat.text != "", 10);
            Assert.Equal("Veteran", seat.text);
            Assert.Equal("Leader,Veteran", string.Join(",", TeamTests.Notice(TeamTests.Until(leader, SocketMsgType.ROOM_NOTIFIER_RESP, 1)).room.players.Select(p => p.name)));
        }
        finally
        {
            SockertMgr.GetSingle().Close();
            Single<FightState>.Instance.currentFightType = FightType.IDLE;
            Single<UIHandler>.Instance.HidePage("RoomPage");
            Single<UIHandler>.Instance.HidePage("ChatPage");
            StaticDatar.Release();
        }
    }

    [Fact]
    public void ABattlefieldsResultPageTurnsItsButtonOnAfterItsShowAndTheButtonLeadsBackToTheBattlefieldPage()
    {
        InStage("fieldback", () =>
        {
            // Past the guide, whose first fight's end leads to stage 101, with no system opened (the
            // earlier fights' levels) to show on the main page first.
            Single<GuideCenter>.Instance.SetStep(5);
            Single<GuideCenter>.Instance.openid.Clear();
            Single<FightState>.Instance.NeedLobby = false;
            Single<FightState>.Instance.currentFightType = FightType.ZHANCHANG;
            Single<ZhanChangState>.Instance.current_map = StaticDatar.G.m_battleMap_list[1];
            var info = new ZcResultInfo { left_team = new ZcResultTeamInfo { win = false }, right_team = new ZcResultTeamInfo { self = false, score = 1 }, item = new List<object>() };
            GameObject page = null;
            Single<UIHandler>.Instance.ShowPage("ZcLosePage", go => { go.GetComponent<ZcLosePage>().SetInfo(info); page = go; });
            UIButton ok = page.transform.Find("m_button_root/OkButton").GetComponent<UIButton>();
            Assert.False(ok.isEnabled);
            Run(() => ok.isEnabled, 30);
            Assert.True(ok.isEnabled);
            UICamera.Notify(ok.gameObject, "OnClick", null);
            Single<GuideCenter>.Instance.ResetStep();
            Assert.False(Single<FightState>.Instance.InFight);
            Assert.Equal("ZhanChangPage", Single<UIHandler>.Instance.CurrentPageName);
        });
    }

    [Fact]
    public void QuittingAFightReportsItsResult()
    {
        InStage("quitter", () =>
        {
            long gold = GameInfo.UserInfo.Gold;
            FightCenter.GetSingle().QuitFight();
            Run(() => Single<FightState>.Instance.currentFightType == FightType.IDLE, 10);
            Assert.False(Single<FightState>.Instance.InFight);
            Assert.Equal(gold + StaticDatar.G.m_stage_dic[101].gb, GameInfo.UserInfo.Gold);
        });
    }

    [Fact]
    public void DamageLowersHitPointsAndTheLastEnemyFallingWinsTheFight()
    {
        InStage("winner", () =>
        {
            CoreEngine core = God.GetSingle().GetEngine().Core;
            CoreSprite hero = Fighter(true), monster = Fighter(false);
            var actions = new List<IAction>();
            Single<FightState>.Instance.WinTeam = false;
            core.HpChange(monster.GetID(), -100, monster.GetHp() - 100, AttackState.NORMAL, hero.GetID(), actions, Vector3.zero, true, false);
            Assert.Equal(monster.GetMaxHp() - 100, monster.GetHp());
            Assert.False(Single<FightState>.Instance.WinTeam);
            Assert.DoesNotContain(actions, a => a is RaGameOver);

            core.HpChange(monster.GetID(), -monster.GetMaxHp(), 0, AttackState.NORMAL, hero.GetID(), actions, Vector3.zero, true, false);
            Assert.Equal(0, monster.GetHp());
            Assert.True(Single<FightState>.Instance.WinTeam);
            Assert.Contains(actions, a => a is RaGameOver);
            Assert.True(hero.GetHp() > 0);
            // Each fall scores a point for the other side, the scores a battlefield's result reads.
            Assert.Equal(1, Single<ZhanChangState>.Instance.left_score);
            Assert.Equal(0, Single<ZhanChangState>.Instance.right_score);

            // A dead sprite takes no more damage and the fight does not end twice.
            int over = actions.FindAll(a => a is RaGameOver).Count;
            core.HpChange(monster.GetID(), -10, 0, AttackState.NORMAL, hero.GetID(), actions, Vector3.zero, true, false);
            Assert.Equal(over, actions.FindAll(a => a is RaGameOver).Count);
        });
    }

    // A hit raises the hit event of the caster's talents, and one fires only where its filter
    // names the struck side; the hit's life steal heals the caster and leaves its own shield whole.
    [Fact]
    public void AHitFiresTheTalentThatNamesTheStruckSideAndItsLifeStealLeavesTheCastersShield()
    {
        InStage("striker", () =>
        {
            CoreEngine core = God.GetSingle().GetEngine().Core;
            CoreSprite hero = Fighter(true), monster = Fighter(false);
            var actions = new List<IAction>();
            // A talent that a hit on another fires, for each side its filter names: 1 its own, 2 the enemy.
            foreach (int side in new[] { 1, 2 })
            {
                var talent = new JDNSkillSub { cd = 3000, s_e_c = new List<SkillEffectInfo>(), t_a = new List<int> { (int)CoreSkillEvent.SKILL_HIT_TO_OTHER, 0, side } };
                StaticDatar.G.m_NSkill_dic["9000" + side] = new JDNSkill { id = 90000 + side, Coll = new List<JDNSkillSub> { talent } };
                hero.AddTalentSkill(90000 + side);
            }
            // Every hit steals its whole damage, into a hero near death behind a large shield.
            hero.UpdateAtt((int)AttType.SUCK_RATING, 10000);
            hero.UpdateAtt((int)AttType.SUCK_EFFECT, 10000);
            hero.UpdateHp(1);
            hero.PushDun(core, 10002, 1, null, hero, 1000000, 60f, actions);
            core.TakeEffect(core, 10002, 10001, hero.GetID(), hero, monster, actions);
            Run(() => monster.GetHp() < monster.GetMaxHp(), 5);
            Assert.True(monster.GetHp() < monster.GetMaxHp());
            Assert.Equal(0, hero.GetSkill(90001).GetCD());
            Assert.True(hero.GetSkill(90002).GetCD() > 0);
            Assert.True(hero.GetHp() > 1);
            Assert.Equal(1000000, hero.GetDun());
        });
    }

    // A monster's AI in the fight: with collision checks off (as a scripted walk leaves them) its
    // task takes no squad slot near its enemy, a cancelled skill's action finishes, and a suicide
    // queues its fall before the fight's end that the fall brings.
    [Fact]
    public void AMonstersAiTakesNoSquadSlotWithCollisionOffAndItsSuicideFallsBeforeTheEnd()
    {
        InStage("scripted", () =>
        {
            CoreSprite hero = Fighter(true), monster = Fighter(false);
            CoreAiBaseMember member = God.GetSingle().GetEngine().Core.GetAiBrain().GetAiMember(monster.GetID());
            var limit = new AiTaskLimitCondition { AiMember = new SharedCoreAiBaseMember { Value = member } };
            monster.SetEnemy(hero);
            member.CloseTarget = null;
            member.checkCollision = false;
            limit.OnUpdate();
            Assert.Null(member.CloseTarget);
            member.checkCollision = true;
            limit.OnUpdate();
            Assert.Same(hero, member.CloseTarget);

            var cancel = new RaCancelSkill(hero.GetID(), 10002);
            cancel.BoundInfo(God.GetSingle().GetEngine().Clienter);
            cancel.DoLogic();
            Assert.True(cancel.IsFinish());

            var actions = new List<IAction>();
            SuicideAction.Suicide(monster, actions);
            Assert.Equal(0, monster.GetHp());
            Assert.IsType<RaKillSelf>(actions[0]);
            Assert.Contains(actions, a => a is RaGameOver);
        });
    }

    // An AI's close-task and reset-status messages go out typed as what they do, so their
    // receiver closes the task or resets the sprite rather than opening or only changing state.
    [Fact]
    public void AnAiCloseTaskOrResetStatusMessageGoesOutTypedAsWhatItDoes()
    {
        string msg = new DmAiCloseTask(7, 3).GetMsg();
        Assert.Equal(DriveMsgType.AI_CLOSE_TASK, (DriveMsgType)int.Parse(msg.Split('|')[0]));
        msg = new DmAiResetStatus(7, 3).GetMsg();
        Assert.Equal(DriveMsgType.AI_RESET_STATUS, (DriveMsgType)int.Parse(msg.Split('|')[0]));
    }

    [Fact]
    public void ACompanionInTheLineupFightsBesideTheHeroOnce()
    {
        InStage("veteran", () =>
        {
            CoreSprite hero = Fighter(true), monster = Fighter(false);
            CoreGirlGod god = hero.GetGirlGod();
            Assert.Equal(1000, god.GetCurrentGodId());
            // Once the monster is at hand and struck, the player, off auto, calls the valkyrie by her
            // button on the skill bar, and her rank's skill strikes it.
            Run(() => hero.GetHp() < hero.GetMaxHp(), 30);
            Assert.True(ClickUntil("SkillBar/NormalAttack", () => monster.GetHp() < monster.GetMaxHp()));
            int hp = monster.GetHp();
            Click("SkillBar/God/Button");
            Frames(10);
            Assert.True(monster.GetHp() < hp);
            Assert.True(god.IsFinish());
            FightCenter.GetSingle().QuitFight();
            Run(() => Single<FightState>.Instance.currentFightType == FightType.IDLE, 10);
        }, ready: () =>
        {
            Send((uint)NetworkCmd.NC_MSG_VALKYRJA_UNLOCK, "$id", GameInfo.Cookie, "id", "1");
            Send((uint)NetworkCmd.NC_MSG_VALKYRJA_SET, "$id", GameInfo.Cookie, "ids", "1");
        });
    }

    // Off auto the hero fights by hand: a held arrow key walks it (up is the camera's forward), and
    // at the monster the skill bar's buttons strike, a skill then cooling down on its unit, where a
    // click does nothing, until its icon is white again.
    [Fact]
    public void OffAutoTheSkillBarsButtonsStrikeAndAHeldArrowWalksTheHero()
    {
        InStage("byhand", () =>
        {
            CoreSprite hero = Fighter(true), monster = Fighter(false);
            // The fight has begun once the monster, at hand, strikes; the hero steps up to it.
            Run(() => hero.GetHp() < hero.GetMaxHp(), 30);
            bool ahead = Vector3.Dot(MainCamera.GetSingle().MainTransform.forward, monster.GetPos() - hero.GetPos()) > 0;
            Hold(ahead ? KeyCode.UpArrow : KeyCode.DownArrow, 5);
            Assert.True(ClickUntil("SkillBar/NormalAttack", () => monster.GetHp() < monster.GetMaxHp()));
            int hp = monster.GetHp();
            Assert.True(ClickUntil("SkillBar/T1/SkillUnit(Clone)/m_button", () => hero.GetSkill(10002).GetCD() > 0));
            Assert.True(monster.GetHp() < hp);
            UISprite digit = Single<UIHandler>.Instance.GetPage("FightPage").transform.Find("Root/SkillBar/T1/SkillUnit(Clone)/m_cd_numer/Pref").GetComponent<UISprite>();
            Assert.Equal(((int)hero.GetSkill(10002).GetCD() + 1).ToString(), digit.spriteName);
            hp = monster.GetHp();
            Click("SkillBar/T1/SkillUnit(Clone)/m_button");
            Frames(10);
            Assert.Equal(hp, monster.GetHp());
            Vector3 there = hero.GetPos();
            Hold(ahead ? KeyCode.DownArrow : KeyCode.UpArrow, 10);
            Assert.True(Vector3.Distance(hero.GetPos(), there) > 1);
            Run(() => hero.GetSkill(10002).GetCD() == 0, 10);
            Frames(2);
            Assert.Equal(Color.white, digit.transform.parent.parent.Find("m_s_front1").GetComponent<UISprite>().color);
        });
    }

    // The fight page's object at a path under its root, clicked as the host's `click` does.
    static void Click(string path)
    {
        GameObject go = Single<UIHandler>.Instance.GetPage("FightPage").transform.Find("Root/" + path).gameObject;
        UICamera.Notify(go, "OnPress", true);
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
    }

    // A click that the fight's frames have not yet taken (its fight still beginning) is clicked again.
    static bool ClickUntil(string path, System.Func<bool> done)
    {
        for (int i = 0; i < 20 && !done(); i++)
        {
            Click(path);
            Frames(10);
        }
        return done();
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineHost.RunFrame(0.05f);
    }

    // A key held for frames, as the host's `key NAME SECONDS` does, then let go.
    static void Hold(KeyCode key, int frames)
    {
        EngineHost.SetKey(key, true);
        Frames(frames);
        EngineHost.SetKey(key, false);
        Frames(1);
    }

    [Fact]
    public void TheServerRefusesAStageRunPastTheDaysRunsOrAnUnknownStage()
    {
        CheckIn("runner");
        Assert.NotNull(Send((uint)NetworkCmd.NC_MSG_RISK_STAGE_CHALLENGE, "$id", GameInfo.Cookie, "id", "102"));
        Send((uint)NetworkCmd.NC_MSG_RISK_STAGE_FINISH, "$id", GameInfo.Cookie, "id", "102", "logs", "{}");
        Assert.Equal(902, Refused((uint)NetworkCmd.NC_MSG_RISK_STAGE_CHALLENGE, "$id", GameInfo.Cookie, "id", "102").code);
        Assert.Equal(901, Refused((uint)NetworkCmd.NC_MSG_RISK_STAGE_FINISH, "$id", GameInfo.Cookie, "id", "999").code);
        StaticDatar.Release();
    }

    [Fact]
    public void AMovesSyncMessageReadsBackItsPlaceUnderACommaDecimalLocale()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            string msg = new DmBeginMove(7, new Vector3(1.5f, 0f, 2.5f), new Vector3(0f, 0f, 1f)).GetMsg();
            DmBeginMove read = new DmBeginMove(msg);
            Assert.Equal(1.5f, read.m_pos.x);
            Assert.Equal(2.5f, read.m_pos.z);
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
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
