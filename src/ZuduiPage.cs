/*
 * A non-fullscreen view, kept out of page history, that lists incoming room requests. SetInfo
 * drops the player's own requests and collapses requests from the same sender name. It turns each
 * remaining RaidReq into a ZuduiUnitInfo by splitting the fb code into a room type and an id, then
 * fills the pool list. Row buttons call AcceptB or RejectB. Both remove the row and tell MainPage
 * to drop the request by player name, and AcceptB also forwards to InvitProxy.
 */
using System;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;
using UnityEngine;

public class ZuduiPage : View
{
    public UIPoolList m_pool_list;
    private List<ZuduiUnitInfo> m_info_list = new List<ZuduiUnitInfo>();
    private List<ZuduiUnitNode> m_node_list = new List<ZuduiUnitNode>();
    public override bool FullScreen
    {
        get { return false; }
    }
    void Start()
    {

    }

    void Update()
    {

    }

    public override bool History
    {
        get
        {
            return false;
        }
    }

    public override void RefreshView()
    {
        base.RefreshView();
    }

    public void SetInfo(List<RaidReq> _info)
    {
        // A later request with an already-seen name overwrites the earlier entry in place, so [A1,
        // B, A2] becomes [A2, B].
        List<RaidReq> vaild_info = new List<RaidReq>();
        for (int i = 0; i < _info.Count; i++)
        {
            bool state = false;
            if (_info[i].uid.Equals((string)GameInfo.UID))
            {
                continue;
            }
            for (int j = 0; j < vaild_info.Count; j++)
            {
                if (vaild_info[j].name == _info[i].name)
                {
                    vaild_info[j] = _info[i];
                    state = true;
                }
            }
            if (!state)
            {
                vaild_info.Add(_info[i]);
            }
        }

        bool update_union = false;
        m_info_list.Clear();
        for (int i = 0; i < vaild_info.Count; i++)
        {
            ZuduiUnitInfo info = new ZuduiUnitInfo();
            info.page = this;
            info.id = vaild_info[i].key;
            if (vaild_info[i].fb > 0)
            {
                // The code splits as type = fb / 1000000 and id = fb % 1000000; for example,
                // 2001205 gives type value 2 and id 1205.
                info.zudui_type = (RoomType)(vaild_info[i].fb / 1000000);
                int mid = vaild_info[i].fb % 1000000;
                info.mid = mid;
                switch (info.zudui_type)
                {
                    case RoomType.UNDER:
                        info.name = StaticDatar.GetSingle().m_raid_dic[mid].name;
                        break;
                    case RoomType.ZHANCHANG:
                        // For ZHANCHANG the map key is id / 100 (1205 becomes 12), and current_map
                        // is overwritten, so the last such row wins.
                        info.name = StaticDatar.GetSingle().m_battleMap_dic[mid / 100].name;
                        Single<ZhanChangState>.Instance.current_map = StaticDatar.GetSingle().m_battleMap_dic[mid / 100];
                        info.mid = mid / 100;
                        break;
                    case RoomType.CLUBFUBEN:
                        // Club rows overwrite gkid in turn and mark that a union sync must follow
                        // once the list is built.
                        update_union = true;
                        Single<UnionInfo>.Instance.fubenState.single = false;
                        info.name = StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement(mid).name;
                        Single<UnionInfo>.Instance.fubenState.gkid = mid;
                        break;
                }

            }
            else
            {
                // Entries with fb of 0 or less become ARENA rows with an empty name, so the row
                // shows only the title.
                info.name = string.Empty;
                info.zudui_type = RoomType.ARENA;
            }
            info.player_name = vaild_info[i].name;
            // The sender's level is later passed to InvitProxy.AcceptB as owner_lv.
            info.level = vaild_info[i].lv;
            m_info_list.Add(info);
        }
        m_pool_list.Initialize(m_info_list, UIPoolList.E_ScrollOption.ResetToZero);
        if (update_union)
        {
            update_union = false;
            Single<UnionInfo>.Instance.SyncUnionData(UnionInfoDel);
        }
    }

    /// <summary>
    /// Callback after the union sync: copies the raid HP for the current stage's story into
    /// BossInitHp when an entry exists.
    /// </summary>
    void UnionInfoDel()
    {
        RaidInfo temp_info = Single<UnionInfo>.Instance.union.raid.GetElement(Single<UnionInfo>.Instance.fubenState.Stage.story.ToString());
        if (temp_info != null)
        {
            Single<FightState>.Instance.BossInitHp = temp_info.hp;
        }
    }

    public void AcceptB(RoomType _type, string _id)
    {
        int mid = 0;
        int level = 0;
        // If no row has the id, mid and level stay 0, which makes InvitProxy skip the ZHANCHANG
        // level-band check.
        for (int i = 0; i < m_info_list.Count; i++)
        {
            if (m_info_list[i].id == _id)
            {
                mid = m_info_list[i].mid;
                level = m_info_list[i].level;
            }
        }
        // The row is removed before forwarding, so it disappears even when InvitProxy refuses the
        // accept.
        RefreshUI(_id);
        Single<InvitProxy>.Instance.AcceptB(_type, _id, mid,level);
    }

    public void RejectB(string _id)
    {
        RefreshUI(_id);
    }

    private void RefreshUI(string _id)
    {
        string temp_name = string.Empty;
        for (int i = 0; i < m_info_list.Count; i++)
        {
            if (m_info_list[i].id == _id)
            {
                temp_name = m_info_list[i].player_name;
                // Only the first matching row is removed; if none matches, MainPage is asked to
                // remove an empty name.
                m_info_list.Remove(m_info_list[i]);
                break;
            }
        }
        m_pool_list.Initialize(m_info_list, UIPoolList.E_ScrollOption.ResetToZero);
        GameObject main_page = Single<UIHandler>.Instance.GetPage("MainPage");
        if (main_page != null)
        {
            main_page.GetComponent<MainPage>().RemoveReq(temp_name);
        }
    }

    void Dummy(uint id, object msg)
    {

    }


    public void CloseB()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public void RejectAllB()
    {
        // With no rows, nothing is reset and MainPage is not told.
        if (m_info_list.Count > 0)
        {
            m_info_list.Clear();
            m_pool_list.Initialize(m_info_list, UIPoolList.E_ScrollOption.ResetToZero);
            GameObject main_page = Single<UIHandler>.Instance.GetPage("MainPage");
            if (main_page != null)
            {
                main_page.GetComponent<MainPage>().ClearReq();
            }
        }
    }
}

/// <summary>
/// Row data for one request; page is the back reference that the row's buttons call into.
/// </summary>
public class ZuduiUnitInfo
{
    public ZuduiPage page;
    public string id;
    public string name;
    public string player_name;
    public RoomType zudui_type;
    public int level;
    public int mid;
}
