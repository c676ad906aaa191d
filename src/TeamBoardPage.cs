/*
 * A windowed page lists team rooms fetched from the server and filters them with two popup lists:
 * the main list picks a room type and the sub list picks a stage within it. Awake wires the popup
 * events and calls Init, which fills the main list and calls SwitchRoomType. SwitchRoomType
 * rebuilds the sub list and calls RefreshView, which requests one page of rooms. Its reply feeds
 * RefreshList, which filters rows into the scroll view, and RefreshState, which drives the refresh
 * button cooldown. A "syncroom" timer re-runs RefreshView while the page stays enabled, and
 * Refresh starts a four-second manual cooldown.
 */
using System;
using GameCore;
using System.Collections.Generic;
using NetworkFrame;
using UnityEngine;

public class TeamBoardPage : View
{
    public ScrollViewHelper scrollViewHelper;
    public UILabel tip;
    public UIPopupList subPopView;
    public UIPopupList mainPopView;
    public UISprite arrow1;
    public UISprite arrow2;
    public UILabel btnLabel;
    public UIButton refreshBtn;
    int page;
    int validTime;
    List<RoomInfo> roomList = new List<RoomInfo>();
    override public bool FullScreen { get { return false; } }
    public static bool ShowNotification()
    {
        return false;
    }

    /// <summary>
    /// When true, RefreshList jumps the scroll view to the first entry; otherwise it keeps the
    /// current offset. SwitchRoomType sets it whenever the room type changes.
    /// </summary>
    bool ScrollToZero = true;
    void Awake()
    {
        EventDelegate.Add(subPopView.onChange, new EventDelegate.Callback(OnSubMenuChange));
        EventDelegate.Add(mainPopView.onChange, new EventDelegate.Callback(OnMainMenuChange));

        EventDelegate.Set(subPopView.onClose, new EventDelegate.Callback(OnSubMenuClose));
        EventDelegate.Set(mainPopView.onClose, new EventDelegate.Callback(OnMainMenuClose));
        EventDelegate.Set(subPopView.onShow, new EventDelegate.Callback(OnSubMenuShow));
        EventDelegate.Set(mainPopView.onShow, new EventDelegate.Callback(OnMainMenuShow));
        Init();

        // validTime is parsed after Init, but RefreshList reads it only inside the delayed request
        // callback that Init starts, so it is set in time.
        validTime = int.Parse(GameInfo.RoomValidTime);
    }

    /// <summary>
    /// The end of the manual refresh cooldown, set by Refresh and read each second by RefreshState.
    /// </summary>
    System.DateTime nextTime = new System.DateTime();
    void Init()
    {
        mainPopView.items.Clear();
        bool flag = false;
        for (int i = 0; i < StaticDatar.GetSingle().m_RoomType_list.Count; i++)
        {
            // flag is false throughout this loop, so every room type whose room_id is 11 is left
            // out of the main list.
            if(!flag&&StaticDatar.GetSingle().m_RoomType_list[i].room_id==11)
            {
                continue;
            }
            mainPopView.AddItem(StaticDatar.GetSingle().m_RoomType_list[i].id);
        }
        // Selects the first configured room type; SwitchRoomType reads this value to rebuild the
        // sub list.
        mainPopView.value = StaticDatar.GetSingle().m_RoomType_list[0].id;
        SwitchRoomType();
        // Runs both close handlers to put the arrows into their closed look and enable the popup
        // colliders.
        OnSubMenuClose();
        OnMainMenuClose();
        page = 0;
    }

    void SwitchRoomType()
    {
        int roomType = StaticDatar.GetSingle().m_RoomType_dic.GetElement(mainPopView.value).room_id;
        subPopView.items.Clear();
        // The sub list always starts with the localized "all" entry. RefreshView and RefreshList
        // compare against that text to skip stage filtering.
        subPopView.AddItem(Localization.Get(4966));//所有
        switch (roomType)
        {
            case 9:
                {

                }
                break;
            case 5:
                {
                }
                break;
            case 1:
                {
                    // Raid types list raid names. Types 9 and 5 get only the "all" entry.
                    for (int i = 0; i < StaticDatar.GetSingle().m_raid_list.Count; i++)
                    {
                        subPopView.AddItem(StaticDatar.GetSingle().m_raid_list[i].name);
                    }
                }
                break;
            case 11:
                {
                    for (int i = 0; i < StaticDatar.GetSingle().m_clubRaidChapter_list.Count; i++)
                    {
                        subPopView.AddItem(StaticDatar.GetSingle().m_clubRaidChapter_list[i].title);
                    }
                }
                break;
        }
        // Resets to "all" and scrolls back to the top before fetching, so a type switch never
        // keeps the old stage filter.
        subPopView.value = subPopView.items[0];
        ScrollToZero = true;

        RefreshView();
    }

    public void OnSubMenuClose()
    {
        arrow2.transform.localScale = new Vector3(1f, 1f, 1f);
        // Closed state: grey arrow at normal scale, collider enabled again. The show handlers
        // below mirror the arrow with an x scale of -1 and disable the collider while the list is
        // open.
        arrow2.color = Color.gray;
        subPopView.GetComponent<BoxCollider>().enabled = true;
    }

    public void OnMainMenuClose()
    {
        arrow1.transform.localScale = new Vector3(1f, 1f, 1f);
        arrow1.color = Color.gray;
        mainPopView.GetComponent<BoxCollider>().enabled = true;
    }

    public void OnSubMenuShow()
    {
        Debug.Log("OnSubMenuClick");
        arrow2.color = Color.white;
        arrow2.transform.localScale = new Vector3(-1f, 1f, 1f);
        subPopView.GetComponent<BoxCollider>().enabled = false;
    }

    public void OnMainMenuShow()
    {
        Debug.Log("OnMainMenuClick");
        arrow1.color = Color.white;
        arrow1.transform.localScale = new Vector3(-1f, 1f, 1f);
        mainPopView.GetComponent<BoxCollider>().enabled = false;
    }

    public void OnSubMenuChange()
    {
        Debug.Log("OnSubMenuChange" + subPopView.value);
        RefreshView();
    }

    public void OnMainMenuChange()
    {
        Debug.Log("OnMainMenChange" + mainPopView.value);
        SwitchRoomType();
    }

    public void OnPageClose()
    {
        UIHandler.Instance.ShowLastPage();
    }

    override public void RefreshView()
    {
        // Input stays blocked until 0.2 s after the reply arrives. Removing "syncroom" first keeps
        // only one pending auto-refresh.
        Blocker.Instance.Block = true;
        TimerMgr.Instance.Remove("syncroom");
        int roomType = 0;
        // An unknown main selection leaves roomType at 0, so no type filter is sent and
        // RefreshList later accepts every remaining row.
        if (StaticDatar.GetSingle().m_RoomType_dic.ContainsKey(mainPopView.value))
        {
            roomType = StaticDatar.GetSingle().m_RoomType_dic.GetElement(mainPopView.value).room_id;
        }
        var arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("page", page);
        arg.AddParam("size", 20);
        if (roomType > 0)
        {
            arg.AddParam("type", roomType);
        }
        if (!subPopView.value.Equals(Localization.Get(4966)))//所有
        {
            // A stage filter is sent only when the sub entry isn't "all" and maps to a positive
            // id; GetSubID returns 0 for type 5 and for names it cannot find.
            int gkid = GetSubID(subPopView.value);
            if (gkid > 0)
            {
                arg.AddParam("gkid", GetSubID(subPopView.value));
            }
        }
        TimerMgr.Instance.GlobalWait(0.2f, () =>
        {
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ROOM_PAGE, arg, (id, msg) =>
            {            
                // Each reply replaces roomList entirely with the rows of the requested page of up
                // to 20.
                RoomMsg message = msg as RoomMsg;
                roomList = message.data.rows;
                RefreshList();
				RefreshState();
                TimerMgr.Instance.GlobalWait(0.2f, () =>
                {
                    Blocker.Instance.Block = false;
                });
                // Auto-refresh is rescheduled only while the component is active and the base
                // config has SyncRoomTime. The local nextTime here shadows the cooldown field and
                // only holds that delay.
                if (isActiveAndEnabled && StaticDatar.GetSingle().m_base_dic.ContainsKey("SyncRoomTime"))
                {
                    int nextTime = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("SyncRoomTime").val);
                    TimerMgr.Instance.Wait("syncroom", nextTime, () =>
                    {
                        RefreshView();
                    });
                }
            });
        });
    }

    void OnDisable()
    {
        // Stops polling when the page is hidden; a reply arriving later is caught by the
        // isActiveAndEnabled check.
        TimerMgr.Instance.Remove("syncroom");
    }

    int GetSubID(string subName)
    {
        // Maps a sub-list name back to an id by linear search in the list that matches the
        // selected main type: battle maps for 9, raids for 1, club raid stages for 11. Type 5 and
        // unmatched names give 0.
        int roomType = StaticDatar.GetSingle().m_RoomType_dic.GetElement(mainPopView.value).room_id;
        switch (roomType)
        {
            case 9:
                {
                    for (int i = 0; i < StaticDatar.G.m_battleMap_list.Count; i++)
                    {
                        if (StaticDatar.G.m_battleMap_list[i].name.Equals(subName))
                        {
                            return StaticDatar.G.m_battleMap_list[i].id;
                        }
                    }
                }
                break;
            case 1:
                {
                    for (int i = 0; i < StaticDatar.G.m_raid_list.Count; i++)
                    {
                        if (StaticDatar.G.m_raid_list[i].name.Equals(subName))
                        {
                            return StaticDatar.G.m_raid_list[i].id;
                        }
                    }
                }
                break;
            case 11:
                {
                    for (int i = 0; i < StaticDatar.G.m_clubRaidStage_list.Count; i++)
                    {
                        if (StaticDatar.G.m_clubRaidStage_list[i].name.Equals(subName))
                        {
                            return StaticDatar.G.m_clubRaidStage_list[i].id;
                        }
                    }
                }
                break;

            case 5:
                {
                    return 0;
                }
        }
        return 0;
    }

    string GetSubName(int roomType, int id)
    {
        int type = StaticDatar.GetSingle().m_RoomType_dic.GetElement(mainPopView.value).room_id;
        // Looks up the stage name by the room's own type, passed in as roomType; type 5 and
        // unlisted types give an empty string.
        switch (roomType)
        {
            case 9:
                {
                    return StaticDatar.G.m_battleMap_dic[id].name;
                }
            case 1:
                {
                    return StaticDatar.GetSingle().m_raid_dic.GetElement(id).name;
                }
            case 11:
                {
                    return StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement(id).name;
                }
            case 5:
                {
                    break;
                }
        }
        return string.Empty;
    }

    public void RefreshList()
    {
        scrollViewHelper.Data.Clear();

        int roomtype = StaticDatar.GetSingle().m_RoomType_dic.GetElement(mainPopView.value).room_id;
        string gkname = subPopView.value;
        string all = Localization.Get(4966);

        for (int i = 0; i < roomList.Count; i++)
        {
            // Only rooms of type 9, 5 or 1 reach the board; every other type, 11 included, is
            // dropped here.
            if (roomList[i].type != 9
                && roomList[i].type != 5
                && roomList[i].type != 1)
            {
                continue;
            }

            if (roomList[i].type == 9)
            {
                // Battle rooms are shown only when the player's level lies inside the level
                // bracket of the room owner.
                JDbattleMatch targetMatch = Single<ZhanChangState>.Instance.GetMatch(roomList[i].owner.lv);
                if(GameInfo.UserInfo.Level < targetMatch.min|| GameInfo.UserInfo.Level > targetMatch.max)
                    continue;
            }
            
            // Stale rooms are dropped. For example, with validTime 300 a room created 301 seconds
            // ago is skipped.
            if ((ServerTime.Now - Single<ServerTime>.Instance.ConvertFromTimestamp(roomList[i].time)).TotalSeconds > validTime)
            {
                continue;
            }

            // Rooms the player already joined through this board are hidden via TeamBoardMgr's
            // mask.
            if (Single<TeamBoardMgr>.Instance.room_invalid_mask.Contains(roomList[i].room))
            {
                continue;
            }
            // A row passes when no type is selected, or when its type matches and the sub
            // selection is "all" or names its stage. For example, with main set to raids and sub
            // "all", every remaining raid room is added.
            if (roomtype == 0 || (roomList[i].type == roomtype && (gkname == all || GetSubName(roomList[i].type, roomList[i].gkid) == gkname)))
            {
                scrollViewHelper.Data.Add(roomList[i]);
            }
        }

        if (ScrollToZero)
        {
            scrollViewHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
        }
        else
        {
            scrollViewHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
        }

        // The empty-list tip shows whenever no row survives the filters.
        if (scrollViewHelper.Data.Count == 0)
        {
            tip.enabled = true;
        }
        else
        {
            tip.enabled = false;
        }
    }

    void RefreshState()
    {
        // Seconds left on the cooldown. At zero or below the label is restored, the button is
        // enabled and the loop stops. Otherwise it shows, say, "3s" one second after Refresh and
        // keeps the button disabled.
        int time = (int)(nextTime - ServerTime.Now).TotalSeconds;
        if (time <= 0)
        {
            btnLabel.text = Localization.Get(4963);
            Utility.SetBtnState(refreshBtn, true);
            TimerMgr.Instance.Remove("RefreshTeamBoardCD");
        }
        else
        {
            btnLabel.text = (time.ToString() + "s").YellowColor();
            Utility.SetBtnState(refreshBtn, false);
        }
    }

    public void Refresh()
    {
        Utility.SetBtnState(refreshBtn, false);
        // Restarting the loop after Remove keeps a single once-per-second countdown, even after
        // repeated clicks.
        nextTime = ServerTime.Now.AddSeconds(4);
        TimerMgr.Instance.Remove("RefreshTeamBoardCD");
        TimerMgr.Instance.GlobalLoop("RefreshTeamBoardCD", 1, RefreshState);
        RefreshView();
    }
}
