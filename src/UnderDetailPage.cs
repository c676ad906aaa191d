/*
 * One dungeon (UnderState.current_under_id): its name and today's runs; the team button connects to
 * the server's pve queue and opens a team room for it (RoomPage.CreateRoom), whose leader starts it.
 */
using UnityEngine;
using GameCore;

public class UnderDetailPage : View
{
    public UILabel m_name_label;
    public UILabel m_count_label;

    public override void RefreshView()
    {
        m_name_label.text = Single<UnderState>.Instance.name;
        m_count_label.text = Single<UnderState>.Instance.CountInfo;
    }

    public void TeamB()
    {
        if (!FightState.CanEnterMulFight(FightType.UNDER))
        {
            return;
        }
        Single<FightState>.Instance.currentFightType = FightType.UNDER;
        Single<FightState>.Instance.AiPlayerNum = 0;
        SockertMgr.GetSingle().TryConnect(Single<SelectServerState>.Instance.CurServer.pve_queue, ConnectDel, false);
    }

    void ConnectDel(bool _suc)
    {
        if (!_suc)
        {
            Single<UIHandler>.Instance.ShowPopView("Socket Connect Error!", -1);
            return;
        }
        Single<FightState>.Instance.QueType = QueueType.NORMAL;
        Single<UIHandler>.Instance.ShowPage("RoomPage", delegate(GameObject _go)
        {
            _go.GetComponent<RoomPage>().CreateRoom(Single<UnderState>.Instance.current_under_id);
        });
    }
}
