/*
 * Shows one guild raid stage at a time. The chapter's stage range comes from the page argument,
 * and the selected stage id is kept in UnionInfo.Instance.fubenState.gkid; the page draws that
 * stage's boss model, rewards, daily attempts left and boss HP. RefreshView makes sure the union
 * data is loaded before Refresh sets the stage range and calls RefreshStageInfo, which ends in
 * RefreshFightState to decide whether the challenge buttons are live. OnLeft and OnRight move gkid
 * by one inside the range and redraw. A solo challenge starts the fight from the server reply; a
 * team challenge connects a socket first, and Update opens RoomPage on a later frame once the
 * connection callback sets the dirty flag.
 */
using System;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using UnityEngine;

public class ClubCopyDetailPage : View
{
    public UILabel title;
    public UILabel name;
    public UILabel level;
    public UILabel combatVal;
    public GameObject btnLeft;
    public GameObject btnRight;
    public GameObject playerRoot;
    public GameObject ChallengeStateRoot;
    public UILabel stateInfo;
    public GameObject EmptyStateRoot;
    public UILabel progressVal;
    public UISprite progresSprite;
    public Transform root;
    /// <summary>
    /// Index into stage.boss_list for the boss shown. Nothing in this class assigns it, so the
    /// first boss is always the one displayed.
    /// </summary>
    private int boss_index = 0;
    private int curChapter;
    public UIButton challengeBtn;
    public UIButton mulityChallengeBtn;
    public UIScrollBar bar;
    public List<PlayerUnit> playerUnits;
    private List<ItemView> items = new List<ItemView>();

    JDclubRaidStage stage;
    public UIButton RankBtn;
    public slots mSlots;

    /// <summary>
    /// First and last stage id of the current chapter, taken from chapters[0] and chapters[1] in
    /// Refresh. Stage ids in between are treated as consecutive: the arrows step gkid by one, and
    /// the slot index is gkid - minStage.
    /// </summary>
    private int maxStage;
    private int minStage;
    public UILabel CountLable;
    public GameObject LockInfoNode;
    List<int> chapters;
    public Transform m_avatar_root;
    GameObject m_show_avatar;
    public UILabel tipInfo;
    public GameObject effObj;
    public GameObject btnEff1;
    public GameObject btnEff2;
    /// <summary>
    /// Full HP of the displayed boss, set in RefreshStageInfo. It is the divisor for the HP bar and
    /// is passed to FightState as BossMaxHp; it stays 0 until a boss with data is shown.
    /// </summary>
    private int maxHP;
    public GameObject progress;
    private AvatarUnit au;
    public ModelView modelView;
    /// <summary>
    /// Set by CreateConnectDel after the team socket connects. Update clears it and opens RoomPage,
    /// so the page is shown from Update rather than from inside the socket callback.
    /// </summary>
    private bool m_ditry;

    void Awake()
    {
        var _menu = UIHandler.Instance.CreateUnit("Menubar", typeof(Menubar),
                            transform, 1
                        , this.Components).GetComponent<Menubar>();
        // Guarantees a ModelView exists, because RefreshStageInfo assigns modelView.model without
        // checking it.
        if (modelView == null)
        {
            modelView = gameObject.AddComponent<ModelView>();
        }
    }

    void RefreshStageInfo()
    {

        // Attempts left = DailyRaid minus today's recorded count for this chapter key. For
        // example, with DailyRaid 3 and 1 recorded it shows "2/3"; at or above the cap it shows a
        // red "0/3"; with no record yet it shows "3/3".
        if (GameInfo.UserInfo.record.dayClubRaid.ContainsKey(curChapter.ToString()))
        {
            if (GameInfo.UserInfo.record.dayClubRaid[curChapter.ToString()] >= UnionInfo.Instance.DailyRaid)
            {
                CountLable.text = Utility.RedColor("0/" + UnionInfo.Instance.DailyRaid);
            }
            else
            {
                CountLable.text = UnionInfo.Instance.DailyRaid - GameInfo.UserInfo.record.dayClubRaid[curChapter.ToString()] + "/" + UnionInfo.Instance.DailyRaid;
            }
        }
        else
        {
            CountLable.text = UnionInfo.Instance.DailyRaid + "/" + UnionInfo.Instance.DailyRaid;
        }
        // A chapter with a single stage hides both arrows; the first stage shows only the right
        // arrow, the last only the left.
        if (minStage == maxStage)
        {
            btnLeft.SetActive(false);
            btnRight.SetActive(false);
        }
        else
        {
            if(UnionInfo.Instance.fubenState.gkid == minStage)
            {
                btnLeft.SetActive(false);
                btnRight.SetActive(true);
            }else if(UnionInfo.Instance.fubenState.gkid == maxStage)
            {
                btnLeft.SetActive(true);
                btnRight.SetActive(false);
            }
            else
            {
                btnLeft.SetActive(true);
                btnRight.SetActive(true);
            }
        }
        // The slot position is a 0-based offset in the chapter. For example, stages 101 to 105
        // with gkid 103 give SetInfo(2, 5).
        mSlots.SetInfo(UnionInfo.Instance.fubenState.gkid - minStage, maxStage - minStage + 1);
        stage = UnionInfo.Instance.fubenState.Stage;
        // Without stage data or a stage name the method stops here, so the boss, rewards and fight
        // state from the previous stage stay on screen.
        if (stage == null || string.IsNullOrEmpty(stage.name))
        {
            return;
        }
        title.text = stage.name;
        if (stage.boss_list.Count > 0)
        {
            // Releases the previous model before fetching the new one, so stepping between stages
            // does not leave old models in the world.
            AvatarBank.GetSingle().ReleaseGo(m_show_avatar);
            JDMonster tempBossInfo = StaticDatar.G.m_Monster_dic[stage.boss_list[boss_index]];
            maxHP = GameInfo.Instance.GetMonsterHP(stage.boss_list[boss_index], 0);
            int model = tempBossInfo.model;
            m_show_avatar = AvatarBank.GetSingle().GetMonsetrModel(model, "Sprite", false, false, true);
            name.text = tempBossInfo.name;
            level.text = tempBossInfo.level.ToString();
            if (m_show_avatar != null)
            {
                // The model is parented to the world's "under" monster node when it exists and to
                // the world root otherwise. It is scaled uniformly by the model table's
                // mini_world_offset.
                Transform under = World.GetSingle().GetMonsterNode("under");
                if(under != null)
                {
                    m_show_avatar.transform.parent = under;
                }
                else
                {
                    m_show_avatar.transform.parent = World.GetSingle().transform;
                }
                JDmodel _model = StaticDatar.G.m_model_dic[model];
                m_show_avatar.transform.localScale = new Vector3(_model.mini_world_offset, _model.mini_world_offset, _model.mini_world_offset);
                m_show_avatar.transform.localPosition = Vector3.zero;
                m_show_avatar.transform.localRotation = Quaternion.identity;
                m_show_avatar.SetActive(true);

                modelView.model = m_show_avatar.transform;
                au = m_show_avatar.GetComponent<AvatarUnit>();
            }
        }
        if (GameCore.Config.isBaseOnHeight)
        {
            MainCamera.GetSingle().MainTransform.position = new Vector3(100.21f, 0.08f, 99.688f);
        }
        else
        {
            MainCamera.GetSingle().MainTransform.position = new Vector3(100.21f, 0.08f, 99.68f);
        }
        MainCamera.GetSingle().MainTransform.rotation = Quaternion.Euler(new Vector3(10.49f, -58.8002f, 2f));
        // The second entry of stage.limit is shown as the combat value; ClubCopyPoint reads the
        // first entry as the previous stage id.
        combatVal.text = stage.limit[1].ToString();

        // Reward views are pooled. Entries with key 0 are skipped, existing views are reused by
        // index, new "ItemUnitWithoutOp" instances are made only when the pool runs short, and any
        // leftovers are hidden. For example, with 4 pooled views and 2 real items, views 0 and 1
        // are filled and views 2 and 3 are hidden.
        int _index = 0;
        foreach (ItemGroupInfo _item in stage.item)
        {
            if (_item.key == 0)
            {
                continue;
            }
            if (_index >= items.Count)
            {
                GameObject go = UIHandler.Instance.GetUnitInstance("ItemUnitWithoutOp");
                Transform trans = go.transform;
                trans.parent = root;
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
                ItemView view = go.GetComponent<ItemView>();
                // Lets a drag that starts on a reward item scroll the surrounding list.
                go.AddComponent<UIDragScrollView>();
                items.Add(view);
            }
            items[_index].gameObject.SetActive(true);
            ItemModel model1 = new ItemModel();
            model1.SetInfo(_item);
            items[_index].Initialize(model1);
            _index++;
        }

        for (; _index < items.Count; _index++)
        {
            items[_index].gameObject.SetActive(false);
        }

        root.GetComponent<UIGrid>().Reposition();
        // A fresh open scrolls the reward bar back to the start. When the page info's pop flag is
        // set, the scroll position is kept and the flag is cleared, so the next fresh open resets
        // it again.
        if (!UIHandler.Instance.GetPageInfo("ClubCopyDetailPage").pop)
        {
            bar.value = 0;
        }
        else
        {
            UIHandler.Instance.GetPageInfo("ClubCopyDetailPage").pop = false;
        }
        RefreshFightState();
    }

    public override void RefreshView()
    {
        World.GetSingle().SwitchToWorld(true);
        World.GetSingle().Play("GH_BOSS_01");
        // The union data is fetched only when it is missing. Otherwise Refresh works from the
        // cached raid progress and does not re-request it.
        if (UnionInfo.Instance.union == null)
        {
            NetworkArgument param = new NetworkArgument();
            param.AddParam("$id", GameInfo.Cookie);
            param.AddParam("id", GameInfo.UserInfo.club.id);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MAIN_DATA, param, (uint msgId, object msg) => {
                UnionInfo.Instance.union = (msg as UnionMainMsg).data;
                Refresh();
            });
        }
        else
        {
            Refresh();
        }
    }

    void Refresh()
    {
        // The argument is parsed with int.Parse and used as the chapter key. The stage range and
        // starting gkid are recomputed only when the chapter changes, so reopening the same
        // chapter keeps the stage the player last stepped to. A new chapter starts at the stage in
        // its raid record, or at its first stage when there is no record.
        if (!string.IsNullOrEmpty(arg))
        {
            int chapter = int.Parse(arg);
            if (chapter != curChapter)
            {
                chapters = UnionInfo.Instance.GetStagesByChapterID(chapter);
                RaidInfo info = UnionInfo.Instance.union.raid.GetElement(chapter.ToString());
                if (info != null)
                {
                    UnionInfo.Instance.fubenState.gkid = info.gkid;
                }
                else
                {
                    UnionInfo.Instance.fubenState.gkid = chapters[0];
                }
                minStage = chapters[0];
                maxStage = chapters[1];
                curChapter = chapter;
            }
        }

        RefreshStageInfo();
    }

    public override bool FullScreen
    {
        get
        {
            return true;
        }
    }

    void Update()
    {
        if (m_ditry)
        {
            m_ditry = false;
            UIHandler.Instance.ShowPage("RoomPage", RoomPageFinishDel);
        }
    }
    /// <summary>
    /// Releases the boss model and switches the world off, so leaving the page does not keep the
    /// boss scene alive.
    /// </summary>
    void OnDisable()
    {
        AvatarBank.GetSingle().ReleaseGo(m_show_avatar);
        World.GetSingle().SetWorld(false);
    }
    /// <summary>
    /// The raid record for the stage's story holds the chapter's current stage id (gkid) and that
    /// stage's remaining boss HP. The effect marker moves onto the current stage's slot while its
    /// boss is alive and is hidden otherwise.
    /// </summary>
    void RefreshFightState()
    {
        bool canAttack = false;
        RaidInfo info = UnionInfo.Instance.union.raid.GetElement(stage.story.ToString());
        if (info != null && info.gkid > 0 && info.hp > 0)
        {
            Transform t = effObj.transform;
            Transform parent = mSlots.slotList[info.gkid - minStage].transform;
            t.parent = parent;
            t.localPosition = Vector3.zero;
            effObj.SetActive(true);
        }
        else
        {
            effObj.SetActive(false);
        }

        // There are three cases. If the viewed stage is the current one and HP remains, the bar
        // shows the remaining share and the buttons are enabled. If the stage has already been
        // passed, or its boss is at 0, the bar shows 0% with tip 4485. If the stage is ahead, or
        // there is no record, the bar is hidden with tip 4482.
        if (info != null && info.gkid >= UnionInfo.Instance.fubenState.gkid)
        {
            progress.SetActive(true);
            if (info.gkid == UnionInfo.Instance.fubenState.gkid && info.hp > 0)
            {
                // Remaining share of HP. For example, hp 2500 of maxHP 10000 gives 0.25, shown as
                // "25%".
                float percent = (float)info.hp / (float)maxHP;
                progressVal.text = (int)(percent * 100) + "%";
                progresSprite.fillAmount = percent;
                canAttack = true;
                LockInfoNode.SetActive(false);
            }
            else
            {
                progressVal.text = "0%";
                progresSprite.fillAmount = 0;
                tipInfo.text = Localization.Get(4485);
                LockInfoNode.SetActive(true);
                if (au != null)
                {
                    au.Ani["Idle"].speed = 1;
                    au.Play("Idle");
                }
            }
        }
        else
        {
            progress.SetActive(false);
            LockInfoNode.SetActive(true);
            tipInfo.text = Localization.Get(4482);
            LockInfoNode.SetActive(true);
        }

        // Every branch ends in the empty state with the boss in Idle at normal speed, regardless
        // of progress.
        EmptyStateRoot.SetActive(true);
        playerRoot.SetActive(false);
        ChallengeStateRoot.SetActive(false);
        if (au != null)
        {
            au.Ani["Idle"].speed = 1;
            au.Play("Idle");
        }
        // The solo and team buttons and their effects always switch together on canAttack.
        if (canAttack)
        {
            Utility.SetBtnState(challengeBtn, true);
            Utility.SetBtnState(mulityChallengeBtn, true);
            btnEff1.SetActive(true);
            btnEff2.SetActive(true);
        }
        else
        {
            Utility.SetBtnState(challengeBtn, false);
            Utility.SetBtnState(mulityChallengeBtn, false);
            btnEff1.SetActive(false);
            btnEff2.SetActive(false);
        }
    }

    /// <summary>
    /// The rank and record pages receive the stage id as their page argument.
    /// </summary>
    public void OnRank()
    {
        UIHandler.Instance.ShowPage("CopyRankPage&" + stage.id);
    }

    public void OnAttackRank()
    {
        UIHandler.Instance.ShowPage("AttackRankPage&" + stage.id);
    }

    public void OnAwardRecord()
    {
        UIHandler.Instance.ShowPage("BootyRecordPage&" + stage.id);
    }

    /// <summary>
    /// Stops with a popup when today's count for the stage's story has reached DailyRaid.
    /// SyncAttInfo runs first, and the start request with multi 0 is sent only from its callback.
    /// </summary>
    public void OnChallenge()
    {
        if (GameInfo.UserInfo.record.dayClubRaid.ContainsKey(stage.story.ToString()) && GameInfo.UserInfo.record.dayClubRaid[stage.story.ToString()] >= UnionInfo.Instance.DailyRaid)
        {
            UIHandler.Instance.ShowPopView(4399);
            return;
        }

        GameInfo.Instance.SyncAttInfo(() =>
        {
            NetworkArgument param = new NetworkArgument();
            param.AddParam("$id", GameInfo.Cookie);
            param.AddParam("gkid", UnionInfo.Instance.fubenState.gkid); ;
            param.AddParam("multi", 0);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_RAID_START, param, OnStart);
        });
    }
    /// <summary>
    /// Runs on the server's reply. It raises the local attempt count for the story, creating the
    /// entry at 1, so the next cap check sees the new count without a reload. The local stage is
    /// looked up again from gkid and hides the field. Boss HP is set only when a raid record
    /// exists, the left side is only the player's own hero, and the reply cache is synced before
    /// the fight starts.
    /// </summary>
    void OnStart(uint id, object msg)
    {
        UnionInfo.Instance.fubenState.single = true;
        JDclubRaidStage stage = StaticDatar.GetSingle().m_clubRaidStage_dic.GetElement(UnionInfo.Instance.fubenState.gkid);
        if (GameInfo.UserInfo.record.dayClubRaid.ContainsKey(stage.story.ToString()))
        {
            GameInfo.UserInfo.record.dayClubRaid[stage.story.ToString()]++;
        }
        else
        {
            GameInfo.UserInfo.record.dayClubRaid[stage.story.ToString()] = 1;
        }
        FightState.GetSingle().Scene = stage.scene;
        FightState.GetSingle().Map = stage.map;
        RaidInfo info = UnionInfo.Instance.union.raid.GetElement(stage.story.ToString());
        if(info != null)
        {
            FightState.GetSingle().BossInitHp = info.hp;
            FightState.GetSingle().BossMaxHp = maxHP;
        }
        FightState.GetSingle().LeftHeroList = new List<R3HeroInfo>();
        FightState.GetSingle().LeftHeroList.Add(R3Def.BuildSelfHeroInfo());

        NetMsg msg1 = msg as NetMsg;
        GameInfo.SyncUserDataAndGetResult(msg1.cache, false, false, true);
        FightCenter.GetSingle().Play(FightType.CLUB_FUBEN);
    }

    /// <summary>
    /// On a successful connection it sets the normal queue and flags Update to open RoomPage; on
    /// failure it shows a fixed error popup.
    /// </summary>
    void CreateConnectDel(bool _suc)
    {
        if (_suc)
        {
            FightState.GetSingle().QueType = QueueType.NORMAL;
            m_ditry = true;
        }
        else
        {
            UIHandler.Instance.ShowPopView("Socket Connect Error!", -1.0f);
        }
    }

    /// <summary>
    /// Uses the same daily cap check as the solo path. It marks the fight as a team fight, stores
    /// current_fid and the boss HP, then sends the start request with multi 1; OnMulStart handles
    /// the reply.
    /// </summary>
    public void OnTeamChallenge()
    {
        Debug.Log("SHOW ROOM PAGE");

        if (GameInfo.UserInfo.record.dayClubRaid.ContainsKey(stage.story.ToString()) && GameInfo.UserInfo.record.dayClubRaid[stage.story.ToString()] >= UnionInfo.Instance.DailyRaid)
        {
            UIHandler.Instance.ShowPopView(4399);
            return;
        }

        UnionInfo.Instance.fubenState.single = false;
        UnionInfo.Instance.fubenState.current_fid = UnionInfo.Instance.fubenState.gkid;
        RaidInfo info = UnionInfo.Instance.union.raid.GetElement(UnionInfo.Instance.fubenState.Stage.story.ToString());
        if(info != null)
        {
            FightState.GetSingle().BossInitHp = info.hp;
            FightState.GetSingle().BossMaxHp = maxHP;
        }
        NetworkArgument param = new NetworkArgument();
        param.AddParam("$id", GameInfo.Cookie);
        param.AddParam("gkid", UnionInfo.Instance.fubenState.gkid); ;
        param.AddParam("multi", 1);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_RAID_START, param, OnMulStart);
    }

    /// <summary>
    /// If FightState refuses a team fight for this type, the reply is dropped. Otherwise it
    /// connects to the current server's pve_queue address, and CreateConnectDel takes over.
    /// </summary>
    void OnMulStart(uint id, object msg)
    {
        if (!FightState.CanEnterMulFight(FightType.CLUB_FUBEN))
        {
            return;
        }
        SockertMgr.GetSingle().TryConnect(SelectServerState.GetSingle().CurServer.pve_queue, new SocketSucDel(CreateConnectDel));
    }

    /// <summary>
    /// Called once RoomPage is shown. It sets the fight type, then asks RoomPage to create a room
    /// for the displayed stage id.
    /// </summary>
    void RoomPageFinishDel(GameObject _go)
    {
        FightState.GetSingle().currentFightType = FightType.CLUB_FUBEN;
        _go.GetComponent<RoomPage>().CreateRoom(stage.id);
    }

    /// <summary>
    /// The bound check repeats the arrow visibility, so a stray call at the first stage does
    /// nothing. A step redraws the whole stage through RefreshStageInfo.
    /// </summary>
    public void OnLeft()
    {
        if(UnionInfo.Instance.fubenState.gkid <= minStage)
        {
            return;
        }
        --UnionInfo.Instance.fubenState.gkid;
        RefreshStageInfo();
    }
    public void OnRight()
    {
        if (UnionInfo.Instance.fubenState.gkid >= maxStage)
        {
            return;
        }
        ++UnionInfo.Instance.fubenState.gkid;
        RefreshStageInfo();
    }
}
