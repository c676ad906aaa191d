/*
 * Drives the union task screen. It fetches the union member list and the daily task list from the
 * server, lets the player pick at most one fellow member as a helper plus one task, and starts a
 * CLUB_TASK fight. RefreshView sets the button state and sends both list requests, and their
 * callbacks fill the two scroll views. OnFight syncs attributes and sends the challenge, then
 * OnChallenge and AttrResponse fill FightState before the fight plays. The chosen task is shared
 * through UnionInfo.taskID, which RefreshTaskList sets and the fight path reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;
using CodeStage.AntiCheat.ObscuredTypes;

public class UnionTaskPage : View
{
    private const int MAXINDEX = 3;
    public Transform memRoot;
    public UIScrollBar memBar;
    public UIButton combatBtn;
    public UILabel cost_gold;
    /// <summary>
    /// Gold amount that OnFight passes to CheckResource before any challenge is sent.
    /// </summary>
    private int cost;
    public ScrollViewHelper scrollHelper;
    public GameObject costObj;
    public UILabel tip;
    public GameObject eff;
    /// <summary>
    /// Indices into scrollHelper.Data of the chosen helper members; SelectMemberEvent never lets
    /// this hold more than one entry.
    /// </summary>
    private List<int> curSelectedList = new List<int>();
    public UILabel Title;
    public UISprite progress;
    public UILabel progress_val_label;
    public UILabel awardLevel;

    public ScrollViewHelper scrollView;

    public UILabel curTaskCountLbl;  //退出任务次数
    public UILabel refreshCostLbl;   //强制刷新的花费


    /// <summary>
    /// Id of a reward that is ready to claim, or 0 when none; set from the task-list reply and
    /// reset by RefreshView and after a successful claim.
    /// </summary>
    private int awardID;
    public GameObject awardEff;

    public UIButton ChallengeBtn;
    public UIButton RefreshBtn;
    public GameObject BtnEff;

    /// <summary>
    /// 可挑战状态组
    /// </summary>
    public GameObject challengeState;
    /// <summary>
    /// 挑战完成状态组
    /// </summary>
    public GameObject completeState;

	/// <summary>
	/// Builds the union-style menubar and subscribes to the member and task selection events;
	/// OnDestroy removes the same two listeners, so they must be changed together.
	/// </summary>
	void Awake()
    {
		Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, (int)Menubar.style.UNION, Components);
        Single<EventManager>.Instance.AddListener<int>("SelectMember", SelectMemberEvent);
        costObj.SetActive(false);
        tip.enabled = false;
        Single<EventManager>.Instance.AddListener<int>(EventTypeEnum.OnSelectClubTask.ToString(), OnSelectTask);
        Single<UIHandler>.Instance.AddControl("UnionTaskPage", "TopBar");
	}

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<int>("SelectMember", SelectMemberEvent);
        Single<EventManager>.Instance.RemoveListener<int>(EventTypeEnum.OnSelectClubTask.ToString(), OnSelectTask);
    }

    /// <summary>
    /// Toggles one member as the single helper. With list [2], tapping 5 flips member 2's flag off,
    /// leaves [5] and flips member 5 on; tapping 5 again empties the list and flips it off.
    /// </summary>
    public void SelectMemberEvent(int index)
    {
        if (curSelectedList.Contains(index))
        {
            curSelectedList.Remove(index);
        }
        else
        {
            // Another member is already chosen, so its flag is flipped back and it is dropped,
            // making selection behave as a single choice.
            if (curSelectedList.Count > 0)
            {
                UnionMember member = scrollHelper.Data[curSelectedList[0]] as UnionMember;
                if (member.selected > 0)
                {
                    member.selected = 0;
                }
                else
                {
                    member.selected = 1;
                }
                curSelectedList.RemoveAt(0);
            }

            curSelectedList.Add(index);
        }

        // The tapped member's flag is flipped in both branches, so it ends on when just added and
        // off when just removed.
        UnionMember _member = scrollHelper.Data[index] as UnionMember;
        if (_member.selected > 0)
        {
            _member.selected = 0;
        }
        else
        {
            _member.selected = 1;
        }
        scrollHelper.RefreshView(true);

    }

    /// <summary>
    /// Reply to the challenge request. Scene and map come from the task config for
    /// UnionInfo.taskID, and the player's own hero is placed first in a fresh LeftHeroList before
    /// the synced data is applied. With no helper chosen the fight starts at once; otherwise
    /// AttrResponse appends the helpers first.
    /// </summary>
    private void OnChallenge(uint id, object msg)
    {
        AttrQueryMsg msg1 = msg as AttrQueryMsg;

        JDclubTask js = StaticDatar.GetSingle().m_clubTask_dic.GetElement(Single<UnionInfo>.Instance.taskID);
        Single<FightState>.Instance.Scene = js.scene;
        Single<FightState>.Instance.Map = js.map;

        Single<FightState>.Instance.LeftHeroList = new List<R3HeroInfo>();
        Single<FightState>.Instance.LeftHeroList.Add(R3Def.BuildSelfHeroInfo());

        GameInfo.SyncUserDataAndGetResult(msg1.cache, false, false);
        if (curSelectedList.Count == 0)
        {
            FightCenter.GetSingle().Play(FightType.CLUB_TASK, 0);
            return;
        }
        AttrResponse(msg1);
    }

    /// <summary>
    /// Turns each returned user record into a teammate hero, with class from Occupation, attributes
    /// from the message, skills, equipped item ids and equip buff level, marked as robot and added
    /// after the player in LeftHeroList. The chosen member ids are then added to today's
    /// dayClubList before the fight starts.
    /// </summary>
    private void AttrResponse(AttrQueryMsg msg)
    {
        List<UserDataMsg> userList = msg.data;
        foreach (UserDataMsg userMsg in userList)
        {           
            UserData data = new UserData();
            data.CopyFrom(userMsg);

            Single<FightState>.Instance.currentFightType = FightType.CLUB_TASK;
            Single<FightState>.Instance.RightHeroList = new List<R3HeroInfo>();

            JDNClass _class = StaticDatar.G.m_NClass_dic[(int)data.Occupation];
            R3HeroInfo heroInfo = new R3HeroInfo(data.UID, _class, userMsg.attr);
            // Needs at least one skin entry; index 0 becomes the head frame.
            heroInfo.head_frame = data.skin[0];
            heroInfo.name = data.Name;
            heroInfo.level = data.Level;
            heroInfo.m_type = SpriteType.TEAMMATE;
            heroInfo.is_robot = true;
            heroInfo.skill_list.AddRange(SkillHelper.GetFightSkillInfoList(data));
           
            for (int i = 0; i < userMsg.EPos.Count; i++)
            {
                EquipData equip = userMsg.EPos[i];
                // Empty slots, or slots with no data, are skipped, so only real item ids reach
                // equip_list.
                if (equip != null && equip.Data != null)
                {
                    heroInfo.equip_list.Add(equip.Data.id);
				}
            }

            heroInfo.wing = userMsg.wing;
            heroInfo.jx = EquipHelper.EquipBuffLevel(userMsg.EPos);

            Single<FightState>.Instance.LeftHeroList.Add(heroInfo);

        }

        foreach (int index in curSelectedList)
        {
            UnionMember _member = scrollHelper.Data[index] as UnionMember;
            GameInfo.UserInfo.record.dayClubList.Add(_member._id);
        }

        FightCenter.GetSingle().Play(FightType.CLUB_TASK, 0);
    }

    void OnEnable()
    {
        //n销毁缓存的成员列表
        curSelectedList.Clear();
    }


    /// <summary>
    /// Stops silently when CheckResource rejects the gold cost. Otherwise it syncs attributes first
    /// and, in the callback, sends the challenge for the current taskID; when a member is chosen,
    /// only the first one's _id is sent as "user" because the loop breaks after one item.
    /// </summary>
    public void OnFight()
    {
        if (!GameInfo.CheckResource(CostResourceType.Gold, cost))
        {
            return;
        }

        Single<GameInfo>.Instance.SyncAttInfo(delegate
        {
            JDclubTask js = StaticDatar.GetSingle().m_clubTask_dic.GetElement(Single<UnionInfo>.Instance.taskID);
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", GameInfo.Cookie);
            arg.AddParam("id", js.id);
            if (curSelectedList.Count > 0)
            {
                string str = string.Empty;

                foreach (int index in curSelectedList)
                {
                    UnionMember _member = scrollHelper.Data[index] as UnionMember;
                    str = _member._id;
                    break;
                }
                arg.AddParam("user", str);
            }

            NetworkHandler.Instance.Request((uint)ProtoIndexDefine.E_RESP_CLUB_TAKSCHALLENGE, arg, OnChallenge);

        });
           
    }

    /// <summary>
    /// Returns true exactly when GetNextAwardId finds a reward for the stored total task count.
    /// </summary>
    public static bool ShowNotification()
    {
        string tip = string.Empty;
        int awardid = Single<UnionInfo>.Instance.GetNextAwardId(Single<UnionInfo>.Instance.totalClubTask);

        if (awardid > 0)
        {
            tip = "!";
        }

        return tip == "!";
    }

    /// <summary>
    /// Reloads club data, switches the camera to CLUB_TASK mode and clears any pending award before
    /// asking the server for fresh lists.
    /// </summary>
    public override void RefreshView()
    {
        GameInfo.LoadClub(true, delegate
        {
            World.GetSingle().SetMainCity(true);
        });
        MainCamera.GetSingle().SetInfo(null, CameraMode.CLUB_TASK);

        awardID = 0;
        awardEff.SetActive(false);

        //根据退出任务次数设置按钮状态
        int times = StaticDatar.GetSingle().m_club_dic.GetElement("clubTaskTimes").val;
        // Both buttons, their effect and the challenge and complete groups follow this one flag,
        // which is true while today's count is below the clubTaskTimes limit. The count label caps
        // the shown count at the limit, so 5 done with a limit of 3 reads 3/3.
        bool state = GameInfo.UserInfo.record.dayClubTask < times;
        Utility.SetBtnState(ChallengeBtn, state, default(Color), LABELCOLOR.NORMAL);
        Utility.SetBtnState(RefreshBtn, state, default(Color), LABELCOLOR.NORMAL);

        //退出任务可挑战次数，该页底按钮显示次数
        curTaskCountLbl.text = Localization.Get("CurrentTaskCount",(Math.Min(GameInfo.UserInfo.record.dayClubTask,StaticDatar.GetSingle().m_club_dic.GetElement("clubTaskTimes").val)) + "/"+ StaticDatar.GetSingle().m_club_dic.GetElement("clubTaskTimes").val);

        BtnEff.SetActive(state);

        challengeState.SetActive(state);
        completeState.SetActive(!state);

        // Sends the member-list and task-list requests; refresh 0 asks for the current tasks,
        // unlike the 1 that OnRefreshTask sends after diamonds are spent.
        GetMemList();
        GetTaskList(0);
    }

    public void GetTaskList(int refresh)
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("refresh", refresh);
        NetworkHandler.Instance.Request((uint)ProtoIndexDefine.E_RESP_CLUB_TASKLIST, arg, get_task_list);
    }

    /// <summary>
    /// Stores the day's task ids and the total club task count, then draws progress toward the next
    /// reward tier: with clubTask 7 and a tier needing 10, the label reads 7/10 and fillAmount is
    /// 0.7. A claimable awardID lights the award effect and labels that award; otherwise the label
    /// shows the next tier level.
    /// </summary>
    void get_task_list(uint id, object msg)
    {
        ClubTaskMsg msg1 = msg as ClubTaskMsg;
        GameInfo.UserInfo.record.dayClubTaskList = msg1.data.taskList;
        GameInfo.SyncUserDataAndGetResult(msg1.cache, false, false);

        Single<UnionInfo>.Instance.totalClubTask = msg1.data.clubTask;
        int level = Single<UnionInfo>.Instance.GetNextAwardLevel(msg1.data.clubTask);
        int next = StaticDatar.GetSingle().m_clubTaskReward_dic[level].times;
        progress_val_label.text = msg1.data.clubTask + "/" + next;
        progress.fillAmount = (float)msg1.data.clubTask / next;

        awardID = Single<UnionInfo>.Instance.GetNextAwardId(Single<UnionInfo>.Instance.totalClubTask);

        if (awardID > 0)
        {
            awardEff.SetActive(true);
            awardLevel.text = Localization.Get("TaskAwardLevel", awardID);
        }
        else
        {
            awardEff.SetActive(false);
            awardLevel.text = Localization.Get("TaskAwardLevel", level);
        }

        RefreshTaskList();
    }

    public void GetMemList()
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("id", GameInfo.UserInfo.club.id.ToString());
        arg.AddParam("size", Single<UnionInfo>.Instance.MaxMemberCount.ToString());
        NetworkHandler.Instance.Request((uint)ProtoIndexDefine.E_RESP_ANNEX_JOINLIST, arg, get_member_list);
    }

    /// <summary>
    /// Rebuilds the task scroll view from the stored ids through the task config, keeping the
    /// scroll offset, and updates the diamond refresh cost. The selected row is copied to
    /// UnionInfo.taskID only when it indexes a valid entry, so a negative or out-of-range
    /// SelectIndex leaves the previous taskID.
    /// </summary>
    void RefreshTaskList()
    {
        scrollView.Data.Clear();
        if (GameInfo.UserInfo.record.dayClubTaskList != null)
        {
            for (int i = 0; i < GameInfo.UserInfo.record.dayClubTaskList.Count; i++)
            {
                JDclubTask task = StaticDatar.GetSingle().m_clubTask_dic.GetElement(GameInfo.UserInfo.record.dayClubTaskList[i]);
                scrollView.Data.Add(task);
            }
            scrollView.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
        }

        //刷新强制刷新任务消耗数
        refreshCostLbl.text = StaticDatar.GetSingle().m_club_dic.GetElement("clubTaskRefresh").val.ToString();

        if (GameInfo.UserInfo.record.dayClubTaskList != null && scrollView.SelectIndex >= 0 && scrollView.SelectIndex < GameInfo.UserInfo.record.dayClubTaskList.Count)
        {
            Single<UnionInfo>.Instance.taskID = GameInfo.UserInfo.record.dayClubTaskList[scrollView.SelectIndex];
        }
    }

    /// <summary>
    /// Stores the union's member rows on UnionInfo and rebuilds the member list from them.
    /// </summary>
    void get_member_list(uint id, object msg)
    {
        UnionMemberMsg msg1 = msg as UnionMemberMsg;
        Single<UnionInfo>.Instance.members = msg1.data.rows;
        RefreshMemList();
    }

    /// <summary>
    /// 奖励点
    /// </summary>
    public void OnAwardPreview()
    {
        // A pending reward is claimed on the server. The reply syncs and shows the gains, records
        // the id in today's claimed list and clears awardID, so the next tap opens the award page
        // instead.
        if (awardID > 0)
        {
            NetworkArgument arg = new NetworkArgument();
            arg.AddParam("$id", GameInfo.Cookie);
            arg.AddParam("id", awardID);
            NetworkHandler.Instance.Request((uint)ProtoIndexDefine.E_RESP_CLUB_TASKGETREWARD, arg, delegate(uint msgId, object msg)
            {
                NetMsg msg1 = msg as NetMsg;
                GameInfo.SyncUserDataAndShow(msg1.cache);
                GameInfo.UserInfo.record.dayCLubTaskReward.Add(awardID);
                awardID = 0;
            });
        }
        else
        {
            Single<UIHandler>.Instance.ShowPage("UnionTaskAwardPage");
        }
    }

    /// <summary>
    ///强制刷新任务组点击
    /// </summary>
    public void OnRefreshTask()
    {
        // Cost comes from the clubTaskRefresh config entry. Once CheckResource passes, a confirm
        // dialog appears, and only confirming sends GetTaskList(1).
        int diamond = StaticDatar.GetSingle().m_club_dic.GetElement("clubTaskRefresh").val;
        if (GameInfo.CheckResource(CostResourceType.Diamond, diamond))
        {
            UserCheckControl.Check(Localization.Get("useDiamondRefresh",Utility.YellowColor(diamond.ToString())), "ClubTaskDiamondRefreshCheck" + Utility.UIDTag, delegate
            {
                GetTaskList(1);
            });
        }
    }

    /// <summary>
    /// Row taps in the task list set the selection and rerun RefreshTaskList, which then updates
    /// UnionInfo.taskID.
    /// </summary>
    public void OnSelectTask(int index)
    {
        scrollView.SelectIndex = index;
        RefreshTaskList();
    }


    /// <summary>
    /// Lists every union member except the player, matched by UID. The empty-list tip shows only
    /// when no other member remains.
    /// </summary>
    void RefreshMemList()
    {
        scrollHelper.Data.Clear();
        if (Single<UnionInfo>.Instance.members != null)
        {
            Debug.Log("UnionInfo.Instance.members.count" + Single<UnionInfo>.Instance.members.Count);
            foreach (UnionMember member in Single<UnionInfo>.Instance.members)
            {
                if (member._id == GameInfo.UID)
                {
                    continue;
                }
                scrollHelper.Data.Add(member);
            }
        }

        scrollHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
        tip.enabled = scrollHelper.Data.Count == 0;
    }
}
