/*
 * Drives the ranked arena lobby: Awake builds the menubar and top bar, scales particles and hides
 * every mode's open and limit tips and effects. RefreshView sets the arena background, then runs
 * ArenaState.Init and Sync with OnInfo as the callback. OnInfo fills ranks and tiers, works out
 * today's opening window and enables or locks each mode's button. Update redraws the season
 * countdown every frame from ArenaState's mEtime and mOtime. Pvp1 and Pvp3 set the arena and fight
 * types before opening ArenaPage, and OnDisable hides the background that LoadPvpScene set.
 */
using System;
using GameCore;
using UnityEngine;
using System.Collections.Generic;

public class ArenaRootPage : View {
    public List<ParticleScaler> particles;
    public GameObject pvp1;
    public GameObject pvp3;
    public UIButton Btn1;
    public UIButton Btn3;
    public UILabel m_11_rank;
    public UILabel m_11_duan_wei_label;
    public UISprite m_11_duan_wei_sprite;
    public UILabel m_33_rank;
    public UILabel m_33_duan_wei_label;
    public UISprite m_33_duan_wei_sprite;
    
    public UILabel m_11open_tiper;
    public UILabel m_11limit_tiper;
    public UILabel m_33open_tiper;
    public UILabel m_33limit_tiper;

    public GameObject m_11_open_fx;
    public GameObject m_33_open_fx;

    public UILabel m_time_label;
    public UILabel m_season_tiper;


    void Awake()
    {
        Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), this.transform, 1, base.Components);

        Single<UIHandler>.Instance.AddControl("ArenaRootPage", "TopBar", GameWidgetType.TopBar,
                (go) =>
                {
                    var topBar = go.GetComponent<TopBar>();
                    // The top bar on this page shows these two resource types.
                    topBar.SetResourceType(
                        (int)Resource_Type.Resource_Expoit,
                        (int)Resource_Type.Resource_Prestige
                        );
                });

        foreach (var item in particles)
        {
            item.CheckAndApplyScale();
        }

        // Tips and effects stay hidden until OnInfo has synced data, so no mode looks open or
        // locked before the state is known.
        m_11open_tiper.enabled = false;
        m_11limit_tiper.enabled = false;

        m_33open_tiper.enabled = false;
        m_33limit_tiper.enabled = false;

        m_11_open_fx.SetActive(false);
        m_33_open_fx.SetActive(false);
    }


    public override void RefreshView()
    {
        base.RefreshView();
        LoadPvpScene();
        
        // Init comes before Sync, and OnInfo only runs as Sync's callback, so the labels fill in
        // after the data arrives.
        Single<ArenaState>.Instance.Init();
        Single<ArenaState>.Instance.Sync(OnInfo);
    }

    void Update()
    {
        // While the season end has passed, RefreshSea is called again every frame until mEtime
        // moves forward.
        if ( ServerTime.Now >= Single<ArenaState>.Instance.mEtime )
        {
            Single<ArenaState>.Instance.RefreshSea();
        }

        TimeSpan timeEnd =  Single<ArenaState>.Instance.mEtime - ServerTime.Now;
        TimeSpan timeOpen = Single<ArenaState>.Instance.mOtime - ServerTime.Now;

        // With the opening at least a day away, whole days to season end are shown. If the opening
        // has passed, the countdown is to the end; otherwise it is to the opening. Hours, Minutes
        // and Seconds leave out whole days, so a span of 1 day 2 hours prints 02:00:00.
        if (timeOpen.Days >= 1) {
            m_season_tiper.text = StaticDataMgr.GetStr("SaiJiShenYu");
            m_time_label.text = StaticDataMgr.GetStr("ArgTian", timeEnd.Days);
        } else {
            if (ServerTime.Now > Single<ArenaState>.Instance.mOtime) {
                m_season_tiper.text = StaticDataMgr.GetStr("XiaSaiJiKaiQi");
                m_time_label.text = Utility.FormatIndex2(timeEnd.Hours) + ":" + Utility.FormatIndex2(timeEnd.Minutes) + ":" + Utility.FormatIndex2(timeEnd.Seconds);
            }
            else {
                m_season_tiper.text = StaticDataMgr.GetStr("SaiJiShenYu");
                m_time_label.text = Utility.FormatIndex2(timeOpen.Hours) + ":" + Utility.FormatIndex2(timeOpen.Minutes) + ":" + Utility.FormatIndex2(timeOpen.Seconds);
            }
        }
    }

	void OnDisable()
	{
		// Pairs with SetBG in LoadPvpScene.
		MonoSingle<BGSetting>.Instance.HideBG();
    }

    void LoadPvpScene()
    {
		World.GetSingle().SetMainCity(false);
		MonoSingle<BGSetting>.Instance.SetBG("jjcbg",true,true);
    }

    public void Pvp1()
    {
        // Both types are set before ShowPage so the arena page sees the chosen mode.
        Single<ArenaState>.Instance.arena_type = ArenaType.A1V1;
        Single<FightState>.Instance.currentFightType = FightType.ARENA;
        Single<UIHandler>.Instance.ShowPage("ArenaPage&1");
    }

    public void Pvp3()
    {
        // Level gate: if the unlock level is 30 and the player is level 25, a popup shows
        // "NeedLevel" followed by 30, and no state changes.
        if (StaticDatar.G.m_SystemOpen_dic[KeyWords.KeyWord_Atn33].lv > GameInfo.UserInfo.Level)
		{
			Single<UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("NeedLevel") + StaticDatar.G.m_SystemOpen_dic[KeyWords.KeyWord_Atn33].lv, -1f);
			return;
		}
        Single<ArenaState>.Instance.arena_type = ArenaType.A3V3;
        Single<FightState>.Instance.currentFightType = FightType.ARENA3;
        Single<UIHandler>.Instance.ShowPage("ArenaPage&2");
    }


    void OnInfo()
    {
        // A rank of 0 or below shows "-".
        if (Single<ArenaState>.Instance.b11_rank > 0)
        {
            m_11_rank.text = Localization.Get("Ming", Single<ArenaState>.Instance.b11_rank);
        }
        else {
            m_11_rank.text = "-";
        }

        var rank_data = ArenaState.GetDuanweiByScore( Single<ArenaState>.Instance.b11_score );

        m_11_duan_wei_label.text = rank_data.name;
        // The sprite name is "lv0" plus the tier number, for example tier 3 gives "lv03".
        m_11_duan_wei_sprite.spriteName = "lv0" + rank_data.duanwei;

        if (Single<ArenaState>.Instance.b33_rank > 0)
        {
            m_33_rank.text = Localization.Get("Ming", Single<ArenaState>.Instance.b33_rank);
        }
        else {
            m_33_rank.text = "-";
        }

        rank_data = ArenaState.GetDuanweiByScore( Single<ArenaState>.Instance.b33_score );

        m_33_duan_wei_label.text = rank_data.name;
        m_33_duan_wei_sprite.spriteName = "lv0" + rank_data.duanwei;

        // Both bounds are built on today's server date from ArenaState's hour, minute and second
        // values.
        DateTime OpenDate = new DateTime(ServerTime.Now.Year, ServerTime.Now.Month, ServerTime.Now.Day,
                                            Single<ArenaState>.Instance.OpenH, Single<ArenaState>.Instance.OpenM,Single<ArenaState>.Instance.OpenS);

        DateTime CloseDate = new DateTime(ServerTime.Now.Year, ServerTime.Now.Month, ServerTime.Now.Day,
                                            Single<ArenaState>.Instance.CloseH, Single<ArenaState>.Instance.CloseM,Single<ArenaState>.Instance.CloseS);
        
        bool is_1v1_open = true;
        bool is_3v3_open = false;
        string day_text  = string.Empty;


        // An open time later than the close time means the window crosses midnight. For open 20:00
        // and close 02:00, 23:00 and 01:00 count as open and 12:00 as closed, and "CiRi" goes
        // before the close time in the tip. A same-day window includes its start but not its end,
        // so 10:00–22:00 is closed at 22:00.
        if (OpenDate > CloseDate) {
            if (ServerTime.Now >= OpenDate) {
                is_1v1_open = true;
            }else if (ServerTime.Now <= CloseDate) {
                is_1v1_open = true;
            }else{
                is_1v1_open = false;
            }

            day_text = StaticDataMgr.GetStr("CiRi");
        }else if ( ServerTime.Now >= OpenDate && ServerTime.Now < CloseDate ) {
            is_1v1_open = true;
        }else{
            is_1v1_open = false;
        }

		if (is_1v1_open )
        {
            m_11open_tiper.enabled = true;
            m_11limit_tiper.enabled = false;
            m_11_open_fx.SetActive(true);
            Utility.SetBtnState(Btn1, true);
		}else{
            // The tip text comes from the table strings, not from ArenaState. Only the first two
            // ':' parts are used, so "20:00:00" shows as "20:00".
            var open_time = StaticDatar.G.m_arenaBase1_dic["arenaOpen"].val.Split(':');
            var close_time = StaticDatar.G.m_arenaBase1_dic["arenaClose"].val.Split(':');

            m_11open_tiper.enabled = false;
            m_11limit_tiper.text = StaticDataMgr.GetStr("ArgKaiFang", open_time[0] + ":" + open_time[1] + "-" + day_text + close_time[0] + ":" + close_time[1] );
            m_11limit_tiper.enabled = true;
            m_11_open_fx.SetActive(false);
            Utility.SetBtnState(Btn1, false);
		}

        // A non-empty result from CheckInPage blocks 3v3 and becomes its tip. 3v3 also needs the
        // 1v1 window to be open.
        var check_msg  = Single<GameCore.UIHandler>.Instance.CheckInPage("ArenaPage", "2");
        is_3v3_open = is_1v1_open && string.IsNullOrEmpty(check_msg);

        if (is_3v3_open)
        {
            m_33open_tiper.enabled = true;
            m_33limit_tiper.enabled = false;
            m_33_open_fx.SetActive(true);
            Utility.SetBtnState(Btn3, true);
		}else{
            // The page-check message takes priority over the opening-hours tip.
            if (!string.IsNullOrEmpty(check_msg)) {
                m_33limit_tiper.text = check_msg;
            }else{
                var open_time = StaticDatar.G.m_arenaBase1_dic["arenaOpen"].val.Split(':');
                var close_time = StaticDatar.G.m_arenaBase1_dic["arenaClose"].val.Split(':');
            
                m_33limit_tiper.text = StaticDataMgr.GetStr("ArgKaiFang", open_time[0] + ":" + open_time[1] + "-" + day_text + close_time[0] + ":" + close_time[1] );
            }

            m_33open_tiper.enabled = false;
            m_33limit_tiper.enabled = true;
            m_33_open_fx.SetActive(false);
            Utility.SetBtnState(Btn3, false);
        }
    }

    public void OnGuide()
    {
        GuidePage.ShowGuide(15);
    }
}
