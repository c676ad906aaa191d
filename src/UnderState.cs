using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;

/// <summary>
/// The dungeon run under way: which dungeon, what it has dropped so far (exp, gold, items), how
/// many bosses fell, and the two signals that end it: the last boss dead in the fight
/// (UnderBossReady) and the room's end from the fight server (UnderBossNetReady). Dungeons already
/// cleared are the role's raid records, keyed by dungeon id.
/// </summary>
public class UnderState : Single<UnderState>
{
    public int current_under_id;
    public int exp;
    public int gb;
    public List<object> items = new List<object>();
    public bool fail;
    public bool UnderBossReady;
    public bool UnderBossNetReady;
    public ObscuredInt UnderKillBossNum;

    public Dictionary<string, List<int>> award_state_dic
    {
        get { return GameInfo.UserInfo.raid ?? new Dictionary<string, List<int>>(); }
    }

    public string name
    {
        get { return StaticDatar.G.m_raid_dic.ContainsKey(current_under_id) ? StaticDatar.G.m_raid_dic[current_under_id].name : string.Empty; }
    }

    /// <summary>
    /// Today's dungeon runs out of the daily allowance, as "2/5".
    /// </summary>
    public string CountInfo
    {
        get
        {
            int max = StaticDatar.G.m_base_dic.ContainsKey("under_count") ? int.Parse(StaticDatar.G.m_base_dic["under_count"].val) : 0;
            return string.Format("{0}/{1}", GameInfo.UserInfo.record.GetVal("under"), max);
        }
    }

    /// <summary>
    /// Ends the run once both the fight and the fight server are done with it: the win or lose
    /// page, whose ok button leads back to the dungeon page.
    /// </summary>
    public void TryUnderFinish()
    {
        if (!UnderBossReady || !UnderBossNetReady)
        {
            return;
        }
        UnderBossReady = false;
        UnderBossNetReady = false;
        MulPveResultInfo _info = new MulPveResultInfo();
        _info.win = !fail;
        _info.stage_name = name;
        _info.gold = gb;
        _info.exp = exp;
        _info.item_list = items;
        _info.lv_record = GameInfo.UserInfo.Level;
        _info.exp_pros_record = GameInfo.UserInfo.ExpProgress;
        if (_info.win)
        {
            Single<UIHandler>.Instance.ShowPage("MulPveWinPage", (UnityEngine.GameObject _go) => _go.GetComponent<MulPveWinPage>().SetInfo(_info));
        }
        else
        {
            Single<UIHandler>.Instance.ShowPage("MulPveLosePage", (UnityEngine.GameObject _go) => _go.GetComponent<MulPveLosePage>().SetInfo(_info));
        }
    }
}
