/*
 * Ends a fight: the client engine learns the result, then the current fight type picks the
 * follow-up, from showing a page at once or leaving the fight to sending the result and showing a
 * page from the reply. The commit helpers fill page info from FightState and the fighters, sync
 * user data from each reply's cache, and for arena, ladder and world boss call the engine's
 * OverShow once the page is up. Four of the five commits clear FightState.CanOver before sending.
 * DoLogic marks itself finished as soon as its branch has started, not when a reply arrives.
 */
using System.Collections.Generic;
using GameCore;
using NetworkFrame;

/// 战斗结束
public class RaGameOver : IAction
{
    /// <summary>
    /// The local side's result, fixed at construction, read by DoLogic and handed on to the
    /// builders and commits that need it.
    /// </summary>
    bool m_win;

    public RaGameOver(bool _win)
    {
        m_win = _win;
    }

    public override void DoLogic()
    {
        // Runs for every fight type; a type no branch below matches, such as club fuben with a
        // socket, gets only this call and m_finish.
        m_client_engine.SetGameOver(m_win);
        // 剧情关卡：胜利先提交结果，奖励回来再显示结算页；失败直接显示失败页
        if (Single<FightState>.Instance.currentFightType == FightType.STORY)
        {
            // Built before any request, so lv_record and exp_pros_record keep the level and
            // progress from before the rewards sync; a loss shows it with an empty item list.
            SinPveResultInfo _info = BuildStoryResultInfo(m_win);
            if (m_win)
                CommitStory(_info);
            else
                Single<UIHandler>.Instance.ShowPage("SinPveLosePage", (UnityEngine.GameObject _go) => _go.GetComponent<SinPveLosePage>().SetInfo(_info));
        }
        // 公会任务、世界树与宝藏洞穴：胜利提交结果，回到任务页(世界树页、洞穴页)；失败直接回去
        else if (Single<FightState>.Instance.currentFightType == FightType.CLUB_TASK || Single<FightState>.Instance.currentFightType == FightType.WORLD_TREE
            || Single<FightState>.Instance.currentFightType == FightType.TREASURE_CAVE)
        {
            // Neither outcome sends a result from here: a win leaves with QuitFight, a loss with
            // Lobby(false).
            if (m_win)
                FightCenter.GetSingle().QuitFight();
            else
                FightCenter.GetSingle().Lobby(false);
        }
        // 境界、天赋：回到各自的页面；单人公会副本：胜负都提交伤害，回到副本页
        else if (Single<FightState>.Instance.currentFightType == FightType.AMBIT || Single<FightState>.Instance.currentFightType == FightType.TALENT
            || (Single<FightState>.Instance.currentFightType == FightType.CLUB_FUBEN && !Single<FightState>.Instance.NeedSocket()))
        {
            FightCenter.GetSingle().QuitFight();
        }
        // 竞技场机器人：提交胜负，积分变化回来后显示胜负页
        else if (Single<FightState>.Instance.currentFightType == FightType.ARENA_ROBOT)
        {
            CommitArenaRobot(m_win);
        }
        // 世界BOSS：胜负都提交伤害，伤害与掉落回来后显示结算页
        else if (Single<FightState>.Instance.currentFightType == FightType.WORLDBOSS)
        {
            CommitWorldBoss(m_win);
        }
        // 战神殿(天梯)：提交胜负，胜过排名在前的对手则换到他的名次
        else if (Single<FightState>.Instance.currentFightType == FightType.OFFLINE_PVP)
        {
            CommitLadder(m_win);
        }
        // 角斗之王：提交胜负，胜则进入下一轮，显示结算页
        else if (Single<FightState>.Instance.currentFightType == FightType.JUEDOU)
        {
            CommitJueDou(m_win);
        }
        // 地下城：记下胜负，战斗服务器结束房间(ProcessDel)后显示结算页
        else if (Single<FightState>.Instance.currentFightType == FightType.UNDER)
        {
            // Both flags are set before TryUnderFinish is called, so the attempt already carries
            // this fight's result.
            Single<UnderState>.Instance.fail = !m_win;
            Single<UnderState>.Instance.UnderBossReady = true;
            Single<UnderState>.Instance.TryUnderFinish();
        }
        // 开场战斗：一方倒下即结束，收起跳过按钮，接上它的剧情结尾(剧情对白，然后创建角色)
        else if (Single<FightState>.Instance.currentFightType == FightType.FIRSTBATTLE)
        {
            Single<UIHandler>.Instance.HideControl("FirstBattleStoryControl");
            // m_win is not read here: the opening fight ends the same way whichever side falls.
            FirstBattleController.Instance.Finished();
        }
        // Set synchronously, so the action is already finished while a request sent above still
        // waits for its reply.
        m_finish = true;
    }

    /// 剧情关卡的结算信息：关卡、星级、用时档、结算前的等级与经验进度
    static SinPveResultInfo BuildStoryResultInfo(bool _win)
    {
        JDstage _stage = StaticDatar.G.m_stage_dic[Single<RiskState>.Instance.CurrentStageID];
        SinPveResultInfo _info = new SinPveResultInfo();
        _info.win = _win;
        _info.star = Single<FightState>.Instance.CurrentStar;
        _info.stage_name = _stage.name;
        // Gold and exp come from the stage row, not from the server.
        _info.gold = _stage.gb;
        _info.exp = _stage.exp;
        _info.time_list = Single<FightState>.Instance.starList;
        _info.lv_record = GameInfo.UserInfo.Level;
        _info.exp_pros_record = GameInfo.UserInfo.ExpProgress;
        _info.item_list = new List<object>();
        return _info;
    }

    static void CommitStory(SinPveResultInfo _info)
    {
        Single<FightState>.Instance.CanOver = false;
        // One report is made and kept on FightState, and that same object is serialised into the
        // logs.
        Single<FightState>.Instance.FightReport = FightReport.MakeReport(God.GetSingle().GetEngine().Core);
        NetworkArgument vin = new NetworkArgument();
        vin.AddParam("$id", GameInfo.Cookie);
        // Like every request here, $id carries GameInfo.Cookie; the stage id goes as a string.
        vin.AddParam("id", Single<RiskState>.Instance.CurrentStageID.ToString());
        RiskCommitInfo pp = new RiskCommitInfo()
        {
            time = (int)Single<FightState>.Instance.UsedTime,
            star = Single<FightState>.Instance.CurrentStar,
            report = Single<FightState>.Instance.FightReport
        };
        vin.AddParam("logs", ValneLix.JsonMapper.Instance.ToJson(pp));
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_RISK_STAGE_FINISH, vin, (uint _id, object _msg) =>
        {
            // 首次通关：这一关高于此前的最高通关
            Single<RiskState>.Instance.isFirstChallenge = Single<RiskState>.Instance.CurrentStageID > Single<RiskState>.Instance.TopPassStageID;
            // 有抽签的关卡：胜利带回这次抽签的奖励，结算后的抽签页从中逐个抽取
            RiskMsgFinish _finish = _msg as RiskMsgFinish;
            // Set to null when the reply has no data, so an earlier fight's lots are not carried
            // over.
            Single<FightState>.Instance.roll_award_list = _finish.data != null ? _finish.data.lots : null;
            _info.item_list = GameInfo.SyncUserDataAndGetResult((_msg as NetMsg).cache, true, false, true);
            // 记一次打关，星级过关后前进到下一关；这一章的星级与开启的关卡下次打开时重新取
            Single<RiskState>.Instance.StroyInfos.Remove(StaticDatar.G.m_stage_dic[Single<RiskState>.Instance.CurrentStageID].story);
            Single<RiskState>.Instance.TakeNumCost();
            // UpdateStage runs after the first-clear test above, which therefore compared against
            // TopPassStageID as it stood when the reply arrived.
            Single<RiskState>.Instance.UpdateStage(_info.star);
            // The win page waits for the reply so it shows the synced rewards along with the star
            // count taken when the fight ended.
            Single<UIHandler>.Instance.ShowPage("SinPveWinPage", (UnityEngine.GameObject _go) => _go.GetComponent<SinPveWinPage>().SetInfo(_info));
        });
    }

    /// 对战结果：胜负(星级 1 或 0)、用时与战报
    static NetworkArgument ResultArgs(bool _win)
    {
        // Shared by the arena robot, ladder, world boss and jue dou commits; each call builds a
        // fresh report from the engine core, while the story path reuses the one kept on
        // FightState.
        NetworkArgument vin = new NetworkArgument();
        vin.AddParam("$id", GameInfo.Cookie);
        RiskCommitInfo pp = new RiskCommitInfo()
        {
            time = (int)Single<FightState>.Instance.UsedTime,
            star = _win ? 1 : 0,
            report = FightReport.MakeReport(God.GetSingle().GetEngine().Core)
        };
        vin.AddParam("logs", ValneLix.JsonMapper.Instance.ToJson(pp));
        return vin;
    }

    static void CommitArenaRobot(bool _win)
    {
        // MyIsWin is set before sending, and this is the one commit that leaves CanOver as it is.
        Single<FightState>.Instance.MyIsWin = _win;
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ARENA_ROBOT, ResultArgs(_win), (uint _id, object _msg) =>
        {
            ArenaMsgReportRoot _root = _msg as ArenaMsgReportRoot;
            GameInfo.SyncUserDataAndGetResult(_root.cache, false, false, true);
            JjcResultInfo _info = new JjcResultInfo();
            // Only the first fighter of each side is listed, paired with the first player of
            // team[0] or team[1] in the reply.
            _info.left_hero_list = new List<ArenaOverLineInfo> { ArenaRobotLine(Single<FightState>.Instance.LeftHeroList[0], _root.data.team[0][0]) };
            _info.right_hero_list = new List<ArenaOverLineInfo> { ArenaRobotLine(Single<FightState>.Instance.RightHeroList[0], _root.data.team[1][0]) };
            _info.score = _info.left_hero_list[0].score;
            _info.change = _info.left_hero_list[0].change;
            Single<UIHandler>.Instance.ShowPage(_win ? "JjcWinPage" : "JjcLosePage", (UnityEngine.GameObject _go) =>
            {
                if (_win)
                    _go.GetComponent<JjcWinPage>().SetInfo(_info);
                else
                    _go.GetComponent<JjcLosePage>().SetInfo(_info);
                God.GetSingle().GetEngine().Clienter.OverShow(_win);
            });
        });
    }

    static ArenaOverLineInfo ArenaRobotLine(R3HeroInfo _hero, ArenaMsgReportPlayer _player)
    {
        ArenaOverLineInfo _line = new ArenaOverLineInfo();
        _line.name = _hero.name;
        _line.level = _hero.level;
        // Reads jd.id, so the hero must have been built from a class row.
        _line.zhiye = _hero.jd.id;
        _line.head_frame = _hero.head_frame;
        _line.score = _player.rate;
        // change is new rating minus old, while score keeps the old: rate 1200 and result 1185
        // give score 1200, change -15.
        _line.change = _player.result - _player.rate;
        return _line;
    }

    static void CommitLadder(bool _win)
    {
        Single<FightState>.Instance.CanOver = false;
        OfflinePvpState _state = OfflinePvpController.Instance.LastState;
        // Ranks only move on a win over a better-placed opponent, one with the smaller sort: base
        // 10, target 3 and a win give _up; a win over target 15 does not.
        bool _up = _win && _state.targetSort < _state.baseSort;
        ZsdJieSuanInfo _info = new ZsdJieSuanInfo();
        _info.win = _win;
        _info.zhiye = (int)GameInfo.UserInfo.Occupation;
        _info.lv_record = GameInfo.UserInfo.Level;
        _info.exp_pros_record = GameInfo.UserInfo.ExpProgress;
        // Sorts count from 0, ranks from 1: sort 3 shows as rank 4.
        _info.paiming = (_up ? _state.targetSort : _state.baseSort) + 1;
        _info.left = LadderLine(Single<FightState>.Instance.LeftHeroList[0], _state.baseSort, _up ? _state.targetSort : _state.baseSort, _win);
        // With _up the two swap places, otherwise both stay: base 10, target 3 gives the left
        // change 3 - 10 = -7 and the right +7, with the right's win flag the opposite of ours.
        _info.right = LadderLine(Single<FightState>.Instance.RightHeroList[0], _state.targetSort, _up ? _state.baseSort : _state.targetSort, !_win);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_OFFLINE_PVP_RESULT, ResultArgs(_win), (uint _id, object _msg) =>
        {
            // item_list is only filled here, after the reply; the rest of the info was set before
            // sending.
            _info.item_list = GameInfo.SyncUserDataAndGetResult((_msg as NetMsg).cache, false, false, true);
            Single<UIHandler>.Instance.ShowPage(_win ? "ZsdWinPage" : "ZsdLosePage", (UnityEngine.GameObject _go) =>
            {
                if (_win)
                    _go.GetComponent<ZsdWinPage>().SetInfo(_info);
                else
                    _go.GetComponent<ZsdLosePage>().SetInfo(_info);
                God.GetSingle().GetEngine().Clienter.OverShow(_win);
            });
        });
    }

    static void CommitWorldBoss(bool _win)
    {
        Single<FightState>.Instance.CanOver = false;
        SinPveResultInfo _info = new SinPveResultInfo();
        _info.win = _win;
        _info.stage_name = Single<AdventureEvilData>.Instance.curBoss.name;
        _info.lv_record = GameInfo.UserInfo.Level;
        _info.exp_pros_record = GameInfo.UserInfo.ExpProgress;
        NetworkArgument vin = ResultArgs(_win);
        // The boss map id is added on top of the shared $id and logs.
        vin.AddParam("id", Single<AdventureEvilData>.Instance.curBossMap.id);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_WORD_BOSS_RESULT, vin, (uint _id, object _msg) =>
        {
            WorldBossResult _root = _msg as WorldBossResult;
            GameInfo.UserInfo.record.worldBoss.time = _root.data;
            _info.item_list = GameInfo.SyncUserDataAndGetResult(_root.cache, false, false, true);
            Single<UIHandler>.Instance.ShowDirectionalPage("WorldBossResultPage", (UnityEngine.GameObject _go) =>
            {
                _go.GetComponent<WorldBossResultPage>().SetInfo(_info);
                God.GetSingle().GetEngine().Clienter.OverShow(_win);
            });
        });
    }

    static void CommitJueDou(bool _win)
    {
        Single<FightState>.Instance.CanOver = false;
        SinPveResultInfo _info = new SinPveResultInfo();
        _info.win = _win;
        // The page shows 3 stars for a win, while ResultArgs sends star 1 to the server.
        _info.star = _win ? 3 : 0;
        _info.stage_name = Single<AdventureKinData>.Instance.JueDouName;
        _info.time_list = Single<FightState>.Instance.starList;
        _info.lv_record = GameInfo.UserInfo.Level;
        _info.exp_pros_record = GameInfo.UserInfo.ExpProgress;
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ADVENTURE_JD_RESULT, ResultArgs(_win), (uint _id, object _msg) =>
        {
            JDResult _root = _msg as JDResult;
            GameInfo.UserInfo.record.jdBuff = _root.data.jdBuff;
            GameInfo.UserInfo.record.jdOgre = _root.data.jdOgre;
            _info.item_list = GameInfo.SyncUserDataAndGetResult(_root.cache, true, false, true);
            if (_win)
                Single<UIHandler>.Instance.ShowPage("SinPveWinPage", (UnityEngine.GameObject _go) => _go.GetComponent<SinPveWinPage>().SetInfo(_info));
            else
                Single<UIHandler>.Instance.ShowPage("SinPveLosePage", (UnityEngine.GameObject _go) => _go.GetComponent<SinPveLosePage>().SetInfo(_info));
        });
    }

    static ZsdJieSuanPlayer LadderLine(R3HeroInfo _hero, int _from, int _to, bool _win)
    {
        ZsdJieSuanPlayer _line = new ZsdJieSuanPlayer();
        _line.name = _hero.name;
        _line.lv = _hero.level;
        _line.zhiye = _hero.jd.id;
        _line.head_frame = _hero.head_frame;
        _line.paiming = _to + 1;
        _line.change = _to - _from;
        _line.win = _win;
        return _line;
    }

    /// 公会副本(世界BOSS)的结算信息：胜负与掉落的物品
    public static SinPveResultInfo BuildWorldBossResultInfo(NetworkFrame.RaidResultMsg _root, bool _win)
    {
        SinPveResultInfo _info = new SinPveResultInfo();
        _info.win = _win;
        _info.item_list = new List<object>();
        // Any null along _root.data.loot leaves an empty item list instead of failing; DoLogic
        // itself never calls this.
        if (_root != null && _root.data != null && _root.data.loot != null)
        {
            foreach (NetworkFrame.RaidItem _item in _root.data.loot)
                _info.item_list.Add(_item);
        }
        return _info;
    }
}
