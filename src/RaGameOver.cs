using System.Collections.Generic;
using GameCore;
using NetworkFrame;

/// 战斗结束
public class RaGameOver : IAction
{
    bool m_win;

    public RaGameOver(bool _win)
    {
        m_win = _win;
    }

    public override void DoLogic()
    {
        m_client_engine.SetGameOver(m_win);
        // 剧情关卡：胜利先提交结果，奖励回来再显示结算页；失败直接显示失败页
        if (Single<FightState>.Instance.currentFightType == FightType.STORY)
        {
            SinPveResultInfo _info = BuildStoryResultInfo(m_win);
            if (m_win)
                CommitStory(_info);
            else
                Single<UIHandler>.Instance.ShowPage("SinPveLosePage", (UnityEngine.GameObject _go) => _go.GetComponent<SinPveLosePage>().SetInfo(_info));
        }
        // 公会任务：胜利提交结果，回到任务页；失败直接回到任务页
        else if (Single<FightState>.Instance.currentFightType == FightType.CLUB_TASK)
        {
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
        Single<FightState>.Instance.FightReport = FightReport.MakeReport(God.GetSingle().GetEngine().Core);
        NetworkArgument vin = new NetworkArgument();
        vin.AddParam("$id", GameInfo.Cookie);
        vin.AddParam("id", Single<RiskState>.Instance.CurrentStageID.ToString());
        RiskCommitInfo pp = new RiskCommitInfo()
        {
            time = (int)Single<FightState>.Instance.UsedTime,
            star = Single<FightState>.Instance.CurrentStar,
            report = Single<FightState>.Instance.FightReport
        };
        vin.AddParam("logs", ValneLix.JsonMapper.Instance.ToJson(pp));
        NetworkHandler.Instance.Request(112004, vin, (uint _id, object _msg) =>
        {
            // 首次通关：这一关高于此前的最高通关
            Single<RiskState>.Instance.isFirstChallenge = Single<RiskState>.Instance.CurrentStageID > Single<RiskState>.Instance.TopPassStageID;
            _info.item_list = GameInfo.SyncUserDataAndGetResult((_msg as NetMsg).cache, true, false, true);
            // 记一次打关，星级过关后前进到下一关
            Single<RiskState>.Instance.TakeNumCost();
            Single<RiskState>.Instance.UpdateStage(_info.star);
            Single<UIHandler>.Instance.ShowPage("SinPveWinPage", (UnityEngine.GameObject _go) => _go.GetComponent<SinPveWinPage>().SetInfo(_info));
        });
    }

    /// 公会副本(世界BOSS)的结算信息：胜负与掉落的物品
    public static SinPveResultInfo BuildWorldBossResultInfo(NetworkFrame.RaidResultMsg _root, bool _win)
    {
        SinPveResultInfo _info = new SinPveResultInfo();
        _info.win = _win;
        _info.item_list = new List<object>();
        if (_root != null && _root.data != null && _root.data.loot != null)
        {
            foreach (NetworkFrame.RaidItem _item in _root.data.loot)
                _info.item_list.Add(_item);
        }
        return _info;
    }
}
