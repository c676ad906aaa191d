using System.Collections.Generic;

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
        m_finish = true;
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
