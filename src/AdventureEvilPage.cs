/*
 * Drives the world-boss lobby page. RefreshView picks the nearest boss event, loads its scene and
 * model, works out which phase the event is in and subscribes EvilUpdate to the per-second tick,
 * then requests boss data. BossDataDel fills the shared AdventureEvilData HP and level, then calls
 * RefreshBuff and RefreshChallengeState, which read that HP to set the buff and fight buttons, and
 * it builds the ranking list. Fight checks the entry rules and the cooldown before DoFight asks
 * the server to start; wordBossStartDel copies the boss state into FightState and launches the
 * fight. OnDisable undoes the listener, timer and model taken by RefreshView and
 * RefreshChallengeState.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using CodeStage.AntiCheat.ObscuredTypes;
public class AdventureEvilPage : View
{
    public UILabel buffAdd;

    public UILabel rebornTip;

    public UILabel buffCost;
    public UISprite buffCostIcon;

    public UIButton fightBtn;
    public UIButton awardBtn;
    public UILabel mNameLabel;
    public UILabel mLevel;
    public UISprite mProgress;
    public UILabel mProgressValue;

    public GameObject node;
    public Transform Grid;


    /// <summary>
    /// Boss model borrowed from AvatarBank; it is released before a new one is taken and again in
    /// OnDisable.
    /// </summary>
    GameObject m_show_avatar;
    public Transform m_avatar_root;

    public AdventureEvilNode selfUnit;

    /// <summary>
    /// Next buff tier to buy, chosen in RefreshBuff; AddBuff and wordBossEncourageDel read its cost
    /// and add, so RefreshBuff has to have run before either is used.
    /// </summary>
    JDbossExtra mBossExtra;

    public GameObject bossInfo;
    public UILabel tip;

    /// <summary>
    /// Moment the current phase ends; EvilUpdate counts down to it and reloads the page once it has
    /// passed.
    /// </summary>
    DateTime nextEvilTime;
    /// <summary>
    /// Reborn time in the same units as worldBoss.time; it is rewritten on every read of Seconds.
    /// </summary>
    long nextBorn;

    /// <summary>
    /// Pool of ranking rows reused across refreshes; rows beyond the current ranking are hidden,
    /// not destroyed.
    /// </summary>
    List<AdventureEvilNode> nodes = new List<AdventureEvilNode>();

    public GameObject encourage_state1, encourage_state2;

    public GameObject recordTip;
    public GameObject BossInfo;

    public UIButton encourageBtn;

    public GameObject challenge_state1, challenge_state2;

    /// <summary>
    /// Event phase chosen in RefreshView from server time: before the start, between start and end,
    /// and the ten minutes after the end.
    /// </summary>
    enum BossState
    {
        WAITNEXT,
        FIGTHING,
        WAIT_RESULT
    }
    public UILabel rebornCost;
    public UILabel coolDown;

    /// <summary>
    /// Cost to skip the cooldown, set by RefreshChallengeState and charged through the dialog in
    /// Fight.
    /// </summary>
    int rebornCostVal;

    public GameObject eff;
    public GameObject infoRoot;

    public AvatarUnit au;

    BossState curState;
    public ModelView modelView;
    public UILabel info;

    float t = -1;

    public void Awake()
    {
        // The row template stays hidden; the visible rows are clones made in BossDataDel.
        node.SetActive(false);
        Single<UIHandler>.Instance.AddControl("AdventureEvilPage", "TopBar", UIExtendEffect.TOP, null);
        Menubar ba = Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, UIExtendEffect.NONE).GetComponent<Menubar>();
        
        EventDelegate.Set(fightBtn.onClick, Fight);
        EventDelegate.Set(awardBtn.onClick, Award);

        tip.text = string.Empty;

        // Hidden until BossDataDel has a ranking to show.
        selfUnit.Go.SetActive(false);


        infoRoot.SetActive(false);

        // Added here and given the boss model in RefreshView.
        modelView = gameObject.AddComponent<ModelView>();
        ba.SetBack(OnBack);

        info.text = string.Empty;
    }

    void OnBack()
    {
        AdvEventHelper.GetAdvEventRecord();
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public bool isOpen
    {
        get
        {
            // Open only when challenges remain and isOnce holds, meaning the player's recorded
            // boss is none or this one.
            if (AdvEventHelper.CheckChallengeTimes(Single<AdventureEvilData>.Instance.curBossMap.id))
            {
                return isOnce;
            }
            return false;
        }
    }

    public bool isOnce
    {
        get
        {
            // An id of 0 means no boss is recorded yet; a different non-zero id ties the player to
            // another boss, which Fight rejects by that boss's name.
            return GameInfo.UserInfo.record.worldBoss.id == 0 ||
                GameInfo.UserInfo.record.worldBoss.id == Single<AdventureEvilData>.Instance.curBossMap.id;
        }
    }



    public void Fight()
    {
        // fight boss
        if (!AdvEventHelper.CheckChallengeTimes(Single<AdventureEvilData>.Instance.curBossMap.id))
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(4530));
            return;
        }

        if (GameInfo.UserInfo.record.worldBoss.id > 0 &&
            GameInfo.UserInfo.record.worldBoss.id != Single<AdventureEvilData>.Instance.curBossMap.id)
        {
            string tmp = string.Empty;
            // Looks up the other boss's name for the message; if no map matches, the name stays
            // empty.
            foreach (JDbossMap mmap in StaticDatar.GetSingle().m_bossMap_list)
            {
                if (mmap.id == GameInfo.UserInfo.record.worldBoss.id)
                {
                    JDMonster model = StaticDatar.G.m_Monster_dic[mmap.boss_id1];
                    tmp = model.name; break;
                }
            }
                 
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(4226, Utility.OrangeColor(tmp)));
            return;
        }

        // Seconds above 0 means the revive cooldown is running, so starting now costs
        // rebornCostVal; the resource check returns before any dialog when the player can't pay.
        if (Seconds > 0)
        {
            if (!GameInfo.CheckResource(CostResourceType.Diamond, rebornCostVal))
                return;
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, 
                Localization.Get(4181) + "&10001&"
                + rebornCostVal + "&" + Localization.Get(4536), delegate(string s)
            {
                // Only the confirm button starts the fight; cancel just closes the dialog.
                if (s.Equals("confirm"))
                {
                    DoFight();
                }
            }, string.Empty);
        }
        else
        {
            DoFight();
        }

       
    }


    void DoFight()
    {
        // Attributes are synced first, and the request is sent from the callback.
        Single<GameInfo>.Instance.SyncAttInfo(delegate()
        {
            // Reborn is recomputed at send time, so a cooldown that ran out while the confirm
            // dialog was open is sent as 0.
            int reborn = Seconds > 0 ? 1 : 0;
            NetworkArgument na = new NetworkArgument();
            na.AddParam("$id", (string)GameInfo.Cookie);
            na.AddParam("id", Single<AdventureEvilData>.Instance.curBossMap.id);
            na.AddParam("reborn", reborn.ToString());
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_WORD_BOSS_START, na, wordBossStartDel, wordBossErrDel);
        });
    }


    void wordBossErrDel(uint id, object err)
    {
        CommonMsg msg = err as CommonMsg;
        Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, msg.msg, delegate(string s)
        {
            // Reloads the page so it matches the server after a refused start.
            RefreshView();
        }, string.Empty);
    }

    void wordBossStartDel(uint id, object msg)
    {
        WorldBossBegin bs = msg as WorldBossBegin;
        string mapId = Single<AdventureEvilData>.Instance.curBossMap.id.ToString();

        // Keeps the server's record of this attempt, which isOnce, Seconds and RefreshBuff read
        // later.
        GameInfo.UserInfo.record.worldBoss = bs.data;

        // FightState is filled completely before Play; HP and level come from the last
        // BossDataDel, so the fight starts from the health shown on this page.
        Single<FightState>.Instance.buffer = Single<AdventureEvilData>.Instance.Buffer;
        Single<FightState>.Instance.Scene = StaticDatar.G.m_bossMap_dic.GetElement(Single<AdventureEvilData>.Instance.curBossMap.id).scene;
        Single<FightState>.Instance.Map = StaticDatar.G.m_bossMap_dic.GetElement(Single<AdventureEvilData>.Instance.curBossMap.id).map;

        Single<FightState>.Instance.BossInitHp = Single<AdventureEvilData>.Instance.curHP;
       	Single<FightState>.Instance.BossMaxHp = Single<AdventureEvilData>.Instance.fullHP;

         Single<FightState>.Instance.Bosslevel = Single<AdventureEvilData>.Instance.bossLevel;

        Debug.Log(">>>>>>>>>>>>>>>FightState.Instance.BossMaxHp:" + Single<FightState>.Instance.BossMaxHp);
        Debug.Log(">>>>>>>>>>>>>>>FightState.Instance.BossInitHp:" + Single<FightState>.Instance.BossInitHp);
        // The player's own hero is the only entry on the left side.
        Single<FightState>.Instance.LeftHeroList = new List<R3HeroInfo>();
        Single<FightState>.Instance.LeftHeroList.Add(R3Def.BuildSelfHeroInfo());

        FightCenter.GetSingle().Play(FightType.WORLDBOSS);

        // User data from the reply cache is synced after the fight has been launched.
        GameInfo.SyncUserDataAndGetResult(bs.cache);
    }


    void OnEnable()
    {
        // Cleared so values from an earlier visit don't show until BossDataDel answers.
        mLevel.text = string.Empty;
        mProgressValue.text = string.Empty;
    }

    public void OnDisable()
    {
        // Undoes the listener added by RefreshView, the borrowed model and the timer from
        // RefreshChallengeState; without this the tick would keep firing for a hidden page.
        Single<EventManager>.Instance.RemoveListener<DateTime>(EVENTTYPE.TIME_SECOND_UPDATE.ToString(), EvilUpdate);

        AvatarBank.GetSingle().ReleaseGo(m_show_avatar);
        Single<TimerMgr>.Instance.Remove("RebornCountDown");
    }

    public void Award()
    {
        Single<UIHandler>.Instance.ShowPage("AwardPreviewPage");
    }

    public void AddBuff()
    {
        // The resource check runs before the confirm, so a player who can't pay never sees it.
        if (!GameInfo.CheckResource(CostResourceType.Diamond, mBossExtra.cost))
            return;

        // The percentage uses integer division by 100, so an add of 550 shows as 5%. The check key
        // carries the user tag, so the confirm setting is kept per user.
        UserCheckControl.Check(Localization.Get("useDiamondBuyBuff",
                Utility.YellowColor(mBossExtra.cost.ToString()),
                Utility.OrangeColor((mBossExtra.add / 100).ToString() + "%"))
            , "WorldBossBuffCheck" + Utility.UIDTag, delegate()
        {
            NetworkArgument na = new NetworkArgument();
            na.AddParam("$id", (string)GameInfo.Cookie);
            // One buff tier per request.
            na.AddParam("num", "1");
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_WORD_BOSS_BUFF, na, wordBossEncourageDel);
        });
    }

	void wordBossEncourageDel(uint id, object msg)
	{
        NetMsg nd = msg as NetMsg;
		GameInfo.SyncUserDataAndGetResult(nd.cache);

		Single<UIHandler>.Instance.ShowPopView(Localization.Get(4521, Utility.OrangeColor((mBossExtra.add / 100).ToString() + "%")), -1);

		// The local count is raised instead of re-read; RefreshBuff then moves to the next tier's
		// cost and sums the new total.
		GameInfo.UserInfo.record.worldBoss.buff++;

        RefreshBuff();
	}

    public bool canCombat
    {
        get
        {
            // Fighting needs the event open, the boss alive and isOpen; RefreshBuff and
            // RefreshChallengeState both enable their buttons from this.
            return Single<AdvEventMgr>.Instance.isWordBossOpen(Single<AdventureEvilData>.Instance.curBossMap.id)
                && Single<AdventureEvilData>.Instance.curHP > 0 && isOpen;
        }
    }


    public void RefreshChallengeState()
    {
        if (canCombat)
        {
            Utility.SetBtnState(fightBtn,true);
            // Integer division in Seconds truncates toward zero, so for just under a second after
            // the reborn time Seconds is still 0 and this branch still shows the cooldown panel.
            if (Seconds >= 0)
            {
                // The reborn count picks the cost tier, clamped to the last entry: with 5 entries
                // and 7 reborns, idx is 4.
                int idx = Math.Min(GameInfo.UserInfo.record.worldBoss.reborn,StaticDatar.GetSingle().m_bossExtra_list.Count-1);
                rebornCostVal = StaticDatar.GetSingle().m_bossExtra_list[idx].rebornCost;
                rebornCost.text = rebornCostVal.ToString();
                challenge_state1.SetActive(false);
                challenge_state2.SetActive(true);

                // Removing first keeps a single RebornCountDown timer when this runs again.
                Single<TimerMgr>.Instance.Remove("RebornCountDown");
                Single<TimerMgr>.Instance.Loop("RebornCountDown", 1.0f, delegate()
                {
                    // Each tick re-reads Seconds from server time instead of decrementing a
                    // counter, so the display follows the clock.
                    int seconds = (int)Seconds;

                    if (seconds >= 0)
                    {
                        coolDown.text = TimeSpan.FromSeconds(seconds).ToStringMinute(TimeFormatType.Digital);
                    }
                    else
                    {
                        // Once Seconds goes negative the timer stops itself, and the refresh then
                        // takes the ready branch.
                        Single<TimerMgr>.Instance.Remove("RebornCountDown");
                        coolDown.text = "00:00";
                        RefreshChallengeState();
                    }
                });

                rebornTip.enabled = true;
            }
            else
            {
                eff.SetActive(true);
                challenge_state1.SetActive(true);
                challenge_state2.SetActive(false);

                rebornTip.enabled = false;
            }

        }
        else
        {
            challenge_state1.SetActive(true);
            eff.SetActive(false);
            challenge_state2.SetActive(false);
            Utility.SetBtnState(fightBtn,false);

            rebornTip.enabled = false;
        }
       
        if (isOnce)
        {
            info.text = Localization.Get(4917);
        }
        else
        {
            info.text = Localization.Get(4918);
        }
    }

    public void RefreshBuff()
    {
		// Cap on buff purchases from the base config; the encourage button stays on only below it.
		int mbossbuff = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("worldBossBuff").val);
		
        // add counts the purchased tiers to sum, capped at the list size; add1 is the next tier to
        // buy, capped at the last entry. With adds 500, 1000, 1500 and buff 2: add is 2, target
        // 1500 shows as 15, and the cost is the third entry's. With buff 5: add is 3, target is
        // 3000, and the cost is still the third entry's.
        int add = Math.Min(GameInfo.UserInfo.record.worldBoss.buff, StaticDatar.GetSingle().m_bossExtra_list.Count);
        int add1 = Math.Min(GameInfo.UserInfo.record.worldBoss.buff, StaticDatar.GetSingle().m_bossExtra_list.Count-1);
        mBossExtra = StaticDatar.GetSingle().m_bossExtra_list[add1];
         
        buffCost.text = mBossExtra.cost.ToString();

        int target = 0; int type = 0;
        for (int i = 0; i < add; i++)
        {
            JDbossExtra e = StaticDatar.GetSingle().m_bossExtra_list[i];
            target += e.add;
            // The buff kind is taken from the first purchased tier with a non-zero type.
            if (type == 0)
                type = e.type;
        }

        if (target > 0)
        {
            buffAdd.text = Localization.Get(4510, target / 100);
        }
        else
        {
            buffAdd.text = string .Empty;
        }

        // Buffer is what wordBossStartDel hands to FightState, so the fight gets the summed bonus.
        Single<AdventureEvilData>.Instance.Buffer[0].id = (ObscuredInt)type;

        Single<AdventureEvilData>.Instance.Buffer[0].val = (ObscuredInt)target;
        Single<AdventureEvilData>.Instance.Buffer[0].type = (ObscuredInt)0;
        Single<AdventureEvilData>.Instance.Buffer[0].sub = (ObscuredInt)0;

        if (GameInfo.UserInfo.record.worldBoss.buff < mbossbuff && canCombat)
        {
            Utility.SetBtnState(encourageBtn,true);
        }
        else
        {
            Utility.SetBtnState(encourageBtn,false);
        }
    }


    void LoadScene()
    {
        // Releases the UI scene before loading the boss scene asynchronously.
        MonoSingle<UIScene>.Instance.Release();


        bool needTip = true;
        Single<SceneMgr>.Instance.LoadAsync(Single<AdventureEvilData>.Instance.curBossMap.scene,
            null, needTip, true);

        Single<SceneMgr>.Instance.SetTip(Localization.Get(4528)); 
		
        World.GetSingle().SetWorld(false);


        // Camera config is written as {a,b,c,d,e,f}: the braces are stripped, and six
        // comma-separated floats give the position and then the Euler rotation.
        string[] camerapos = Single<AdventureEvilData>.Instance.curBossMap.camera
            .Replace("{", string.Empty).Replace("}", string.Empty).Split(',');
        MainCamera.GetSingle().ResetCamera();
        MainCamera.GetSingle().transform.localPosition = new Vector3(float.Parse(camerapos[0]), float.Parse(camerapos[1]), float.Parse(camerapos[2]));
        MainCamera.GetSingle().transform.localRotation = Quaternion.Euler(
            new Vector3(float.Parse(camerapos[3]), float.Parse(camerapos[4]), float.Parse(camerapos[5])));
    }
	
	void BackToMainPage()
	{
		Single<UIHandler>.Instance.ShowPage("MainPage");
	}

    public override void RefreshView()
    {
        // With no upcoming boss event, the page keeps whatever it showed before.
        JDevent evil_ev = Single<AdvEventMgr>.Instance.GetNearWordBossEvent();
        if (evil_ev == null)
            return;

        // If no map matches, curBossMap keeps its previous value.
        foreach (JDbossMap map in StaticDatar.GetSingle().m_bossMap_list)
        {
            if (map.id == evil_ev.id)
            {
                Single<AdventureEvilData>.Instance.curBossMap = map; break;
            }
        }

        // Input stays blocked until BossDataDel answers.
        Blocker.Instance.Block = true;

        LoadScene();

        DateTime startTime = Single<ServerTime>.Instance.StringToDateTime(evil_ev.time[0]);
        DateTime endTime = Single<ServerTime>.Instance.StringToDateTime(evil_ev.time[1]);

        // Example with start 20:00 and end 20:30 on an event day: at 19:00 WAITNEXT counts to
        // 20:00; at 20:10 FIGTHING counts to 20:30; at 20:35 WAIT_RESULT runs until 20:40; at
        // 21:00 WAITNEXT counts to 20:00 the next day. On other days it always counts to
        // tomorrow's start.
        if (Single<ServerTime>.Instance.IsWeekday(evil_ev.week))
        {
            if (ServerTime.Now < startTime)
            {
                nextEvilTime = startTime;
                curState = BossState.WAITNEXT;
                BossInfo.SetActive(false);
            }
            else if (ServerTime.Now <= endTime)
            {
                curState = BossState.FIGTHING;
                nextEvilTime = endTime;
                BossInfo.SetActive(true);
            }
            else if (ServerTime.Now <= endTime.AddMinutes(10))
            {
                nextEvilTime = endTime.AddMinutes(10);
                curState = BossState.WAIT_RESULT;
                BossInfo.SetActive(true);
            }
            else
            {
                nextEvilTime = startTime.AddDays(1);
                curState = BossState.WAITNEXT;
                BossInfo.SetActive(false);
            }
        }
        else
        {
            nextEvilTime = startTime.AddDays(1);
            curState = BossState.WAITNEXT;
            BossInfo.SetActive(false);
        }

        // Removing before adding keeps a single subscription however often the page refreshes.
        Single<EventManager>.Instance.RemoveListener<DateTime>(EVENTTYPE.TIME_SECOND_UPDATE.ToString(), EvilUpdate);
        Single<EventManager>.Instance.AddListener<DateTime>(EVENTTYPE.TIME_SECOND_UPDATE.ToString(), EvilUpdate);

        if (Single<AdventureEvilData>.Instance.curBossMap != null
            && Single<AdventureEvilData>.Instance.curBossMap.boss_id1 > 0)
        {
            // The previous model goes back to the bank before a new one is taken.
            AvatarBank.GetSingle().ReleaseGo(m_show_avatar);
            JDMonster boss = StaticDatar.G.m_Monster_dic[Single<AdventureEvilData>.Instance.curBossMap.boss_id1];
            int mdoelId = boss.model;
            m_show_avatar = AvatarBank.GetSingle().GetMonsetrModel(mdoelId);
            JDmodel model = StaticDatar.G.m_model_dic[mdoelId];
            // boss_point uses the same six-value format as the camera: position, then Euler
            // rotation.
            string[] tf = Single<AdventureEvilData>.Instance.curBossMap.boss_point
                            .Replace("{", string.Empty).Replace("}", string.Empty).Split(',');
            m_show_avatar.transform.localScale = Vector3.one;
            mNameLabel.text = boss.name;
            m_show_avatar.transform.localPosition = new Vector3(float.Parse(tf[0]), float.Parse(tf[1]), float.Parse(tf[2]));
            m_show_avatar.transform.localRotation = Quaternion.Euler(new Vector3(float.Parse(tf[3]), float.Parse(tf[4]), float.Parse(tf[5])));
            m_show_avatar.SetActive(true);

            modelView.model=m_show_avatar.transform;
            mNameLabel.text = boss.name;
            au = m_show_avatar.GetComponent<AvatarUnit>();
            au.Play("Idle");
            au.Ani["Idle"].speed = 1f;
        }

        NetworkArgument msgHead = new NetworkArgument();
        msgHead.AddParam("$id", (string)GameInfo.Cookie);
        msgHead.AddParam("id", Single<AdventureEvilData>.Instance.curBossMap.id);

        // The reply arrives in BossDataDel, which fills in HP, buff and ranking.
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_WORD_BOSS_DATA, msgHead, BossDataDel);
    }

    long Seconds
    {
        get
        {
            // The division by 1000 turns a millisecond difference into seconds, and 2000 adds two
            // seconds to the cooldown. Example: time 100000, rebornTime 30000 and now 120000 give
            // nextBorn 132000 and 12 seconds.
            nextBorn = GameInfo.UserInfo.record.worldBoss.time + Single<AdventureEvilData>.Instance.curBossMap.rebornTime + 2000;
            Debug.LogError(Single<AdventureEvilData>.Instance.curBossMap.rebornTime+2);
            return (nextBorn - Single<ServerTime>.Instance.ConvertToTimestamp(ServerTime.Now)) / 1000;
        }
    }

    void EvilUpdate(DateTime t)
    {
        // Fractional seconds are truncated toward zero, so the value turns negative only once
        // nextEvilTime is a whole second past.
        long seconds = (long)(nextEvilTime - t).TotalSeconds;
        if (seconds < 0)
        {
            if (curState == BossState.WAITNEXT)
            {
                tip.text = Localization.Get(4170) + "  " +
                    Utility.YellowColor("00:00:00");
            }
            else if (curState == BossState.FIGTHING)
            {
                if (Single<AdventureEvilData>.Instance.curHP > 0)
                {
                    tip.text = Utility.RedColor(Localization.Get(4949));//待下一场boss出现
                }
                else
                {
                    tip.text = Utility.RedColor(Localization.Get(4192));//boss已经级宾天
                }
               
               
            }
            else if (curState == BossState.WAIT_RESULT)
            {

                if (Single<AdventureEvilData>.Instance.curHP > 0)
                {
                    tip.text = Utility.RedColor(Localization.Get(4949));//待下一场boss出现
                }
                else
                {
                    tip.text = Utility.RedColor(Localization.Get(4192));//boss已经级宾天
                }
               
            }


            // The phase is over: unsubscribe and let RefreshView pick the next phase, which
            // subscribes again.
            Single<EventManager>.Instance.RemoveListener<DateTime>(EVENTTYPE.TIME_SECOND_UPDATE.ToString(), EvilUpdate);

            RefreshView();
        }
        else
        {
            if (curState == BossState.WAITNEXT)
            {
                tip.text = Localization.Get(4170) + "  " +
                   Utility.YellowColor(TimeSpan.FromSeconds(seconds).ToStringHour(TimeFormatType.Digital));
            }
            else if (curState == BossState.FIGTHING)
            {
                // While fighting, the countdown to the end shows only while the boss still has
                // health.
                if (Single<AdventureEvilData>.Instance.curHP > 0)
                {
                    tip.text = Localization.Get(4171) + "  " +
                        Utility.YellowColor(TimeSpan.FromSeconds(seconds).ToStringHour(TimeFormatType.Digital));
                }
                else
                {
                    tip.text = Utility.RedColor(Localization.Get(4192));//boss已经级宾天
                }
                
            }
            else if (curState == BossState.WAIT_RESULT)
            {
                // The result window shows no countdown, only the outcome.
                if (Single<AdventureEvilData>.Instance.curHP > 0)
                {
                    tip.text = Utility.RedColor(Localization.Get(4949));//待下一场boss出现
                }
                else
                {
                    tip.text = Utility.RedColor(Localization.Get(4192));//boss已经级宾天
                }
                  
            }
        }
    }

    /// <summary>
    /// Orders by sort ascending and breaks ties by uid, so rows keep a fixed order across
    /// refreshes.
    /// </summary>
    int Comp(WorldBossRank rank_l, WorldBossRank rank_r)
    {
        if (rank_l.sort > rank_r.sort)
        {
            return 1;
        }
        if (rank_l.sort < rank_r.sort)
        {
            return -1;
        }
        return string.Compare(rank_l.uid, rank_r.uid);
    }
    void BossDataDel(uint id, object msg)
    {
        infoRoot.SetActive(true);

        WorldBossData bd = msg as WorldBossData;

        Blocker.Instance.Block = false;

        // Full HP grows with the server's boss_lv, and curHP is full HP minus bd.data.boss.
        // Example: full 1000000 and boss 250000 give curHP 750000, a fill of 0.75 and the text
        // 75%.
        Single<AdventureEvilData>.Instance.fullHP = Single<GameInfo>.Instance.GetMonsterHP(Single<AdventureEvilData>.Instance.curBossMap.boss_id1, bd.data.boss_lv);
        Single<AdventureEvilData>.Instance.curHP = Single<AdventureEvilData>.Instance.fullHP - bd.data.boss;

        JDMonster mo = StaticDatar.G.m_Monster_dic[Single<AdventureEvilData>.Instance.curBossMap.boss_id1];
        // The shown level is the monster's base level plus boss_lv; BossInfo relies on this sum.
        Single<AdventureEvilData>.Instance.bossLevel = mo.level + bd.data.boss_lv;

        mLevel.text = "Lv." + Single<AdventureEvilData>.Instance.bossLevel;
        mProgress.fillAmount = (float)Single<AdventureEvilData>.Instance.curHP / Single<AdventureEvilData>.Instance.fullHP;
        mProgressValue.text = (int)(mProgress.fillAmount * 100) + "%";

        // Both refreshes read curHP through canCombat, so they must follow the HP update.
        RefreshBuff();

        RefreshChallengeState();

        int i = 0;

        if (bd.data.top != null && bd.data.top.Count > 0)
        {
            bd.data.top.Sort(Comp);
            foreach (WorldBossRank r in bd.data.top)
            {
                // Rows are created only when the pool is short.
                if (i >= nodes.Count)
                {
                    GameObject go = Single<UIHandler>.Instance.Instantiate(node, Grid);
                    nodes.Add(go.GetComponent<AdventureEvilNode>());
                }
                nodes[i].Go.SetActive(true);
                nodes[i].SetInfo(r);

                i++;
            }
            recordTip.SetActive(false);

            // The player's row always shows the local level and name, even when the server sent no
            // entry for the player.
            if (bd.data.my == null)
            {
                bd.data.my = new WorldBossRank();
            }
            bd.data.my.lv = GameInfo.UserInfo.Level;
            bd.data.my.name = GameInfo.Name;

            selfUnit.SetInfo(bd.data.my);
            selfUnit.Go.SetActive(true);
            
        }
        else
        {
            recordTip.SetActive(true);
            selfUnit.Go.SetActive(false);           
        }

        // Continues from the last used index to hide leftover rows.
        for (; i < nodes.Count; i++)
        {
            nodes[i].Go.SetActive(false);
        }

        // Repositions after rows were shown or hidden so the grid has no gaps.
        Grid.GetComponent<UIGrid>().Reposition();
    }

    public void OnHelp()
    {
        GuidePage.ShowGuide(22);
    }
}
