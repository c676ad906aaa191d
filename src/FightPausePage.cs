/*
 * Runs the in-fight pause panel, which freezes the fight, offers a two-press quit and lets the
 * player toggle music and sound. RefreshView opens the panel: it pauses the fight and picks the
 * quit tip by fight type. For some fight types it also starts a countdown that keeps the quit
 * button disabled until it ends. Update runs that countdown down. QuitFight and ContinueFight
 * leave the panel, and ContinueFight is also the Blocker's tap callback. Setting changes arrive
 * through the "SettingSwitch" event and are mirrored into the two SettingUnit toggles by Init.
 */
using UnityEngine;
using System;
using GameCore;
using ResourceLoad;

public class FightPausePage : GameCore.View
{
    /// <summary>
    /// Toggles mirroring Config.MusicOpen and Config.SoundOpen; Init sets them whenever the page
    /// refreshes or a setting event arrives.
    /// </summary>
    public SettingUnit m_sounde_set = null;
    public SettingUnit m_se_set = null;
    public GameObject m_normal_root = null;
    public GameObject m_tip_root = null;
    public UILabel m_Info = null;
    public GameObject m_quit_go = null;
    /// <summary>
    /// Counts CheatB calls; it goes back to 0 on the 20th call.
    /// </summary>
    int m_num = 0;

    public UILabel m_quit_label;
    public UILabel m_mini_quit_label;
    public UILabel m_quit_time_label;

    static ResLoadedCallBack abo;

    bool m_normal_mode = true;
    /// <summary>
    /// Seconds left before the quit button becomes usable; -1 means no lock is running.
    /// </summary>
    float m_quit_forbit_tick = -1;

    /// <summary>
    /// Subscribed for the page's whole lifetime and removed in OnDestroy, so SwitchBak keeps the
    /// toggles in sync even while the panel is hidden.
    /// </summary>
    void Awake()
    {
        //注册监听设置切换
        Single<EventManager>.Instance.AddListener<int>("SettingSwitch", SwitchBak);
    }

    void OnDestroy()
    {
        //去掉监听
        Single<EventManager>.Instance.RemoveListener<int>("SettingSwitch", SwitchBak);
    }

    public override bool FullScreen
    {
        get { return false; }
    }

    void Start()
    {
    }

    public override void ShowLastPage()
    {
    }

    /// <summary>
    /// Uses scaled Time.deltaTime, so the countdown only moves while Time.timeScale is above 0.
    /// </summary>
    void Update()
    {
        if (m_quit_forbit_tick > 0)
        {
            m_quit_forbit_tick -= Time.deltaTime;
            if (m_quit_forbit_tick <= 0)
            {
                m_quit_forbit_tick = -1;

                // When the countdown ends, the button is restored the same way as RefreshView's
                // unlocked branch: collider on, white tint, full label shown, countdown labels
                // hidden.
                m_quit_go.GetComponent<BoxCollider>().enabled = true;
                Utility.SetColor(m_quit_go.transform, Color.white, true);

                m_quit_label.enabled = true;
                m_mini_quit_label.enabled = false;
                m_quit_time_label.enabled = false;
            }
            else
            {
                // Shows whole seconds by truncation, so 4.7 seconds left displays "4", and the
                // last fraction of a second displays "0".
                m_quit_time_label.text = ((int)m_quit_forbit_tick).ToString();
            }
        }
    }

    public override void RefreshView()
    {
        m_normal_mode = true;

        // Network fights and robot arena fights only pause input, so the simulation and
        // Time.timeScale keep running. Other fights are frozen through God.Pause and timeScale 0.
        // ContinueFight tests the same condition, so it undoes whichever pause was applied here.
        if (Single<FightState>.Instance.NeedSocket() || Single<FightState>.Instance.currentFightType == FightType.ARENA_ROBOT)
        {
            God.GetSingle().GetEngine().GetInputDriver().SwitchPause(true);
        }
        else
        {
            God.GetSingle().Pause("FightPausePage", true, true, false);
            Time.timeScale = 0;
        }

        // Cleared before the switch so that fight types without a configured limit leave the quit
        // button unlocked.
        m_quit_forbit_tick = -1;

        // Tapping outside the panel resumes the fight just as the continue button does.
        Single<UIHandler>.Instance.GetControl("Blocker").GetComponent<Blocker>().SetCallback(ContinueFight);
        m_normal_root.SetActive(m_normal_mode);
        m_tip_root.SetActive(!m_normal_mode);
		m_quit_go.SetActive(true);

        switch (Single<FightState>.Instance.currentFightType)
        {
            case FightType.STORY:
                m_Info.text = StaticDataMgr.GetStr("JuQingQuitTip");
                break;
            case FightType.UNDER:
                // The limit is read from the base config table as seconds; float.Parse throws if
                // the value is not a number.
                m_quit_forbit_tick = float.Parse(StaticDatar.G.m_base_dic["QuitLimitTimeUnder"].val);
                m_Info.text = StaticDataMgr.GetStr("UnderQuitTip");
                break;
            case FightType.WORLDBOSS:
                m_Info.text = StaticDataMgr.GetStr("WorldBossQuitTip");
                break;
            case FightType.OFFLINE_PVP:
                m_Info.text = StaticDataMgr.GetStr("ZsdQuitTip");
                break;
            case FightType.CLUB_FUBEN:
                // Club dungeon fights get a quit lock only when played over the network; the tip
                // text is the same in both branches.
                if(Single<FightState>.Instance.NeedSocket())
                {
                    m_Info.text = StaticDataMgr.GetStr("ClubFubenQuitTip");
                    m_quit_forbit_tick = float.Parse(StaticDatar.G.m_base_dic["QuitLimitTimeClub"].val);
                }
                else
                {
                    m_Info.text = StaticDataMgr.GetStr("ClubFubenQuitTip");
                }
                break;
            case FightType.ARENA:
            case FightType.ARENA_ROBOT:
                m_quit_forbit_tick = float.Parse(StaticDatar.G.m_base_dic["QuitLimitTime1v1"].val);
                m_Info.text = StaticDataMgr.GetStr("ArenaQuitTip");
                break;
            case FightType.ARENA3:
                m_quit_forbit_tick = float.Parse(StaticDatar.G.m_base_dic["QuitLimitTime3v3"].val);
                m_Info.text = StaticDataMgr.GetStr("Arena3QuitTip");
                break;
            case FightType.CLUB_POINT:
                m_quit_forbit_tick = float.Parse(StaticDatar.G.m_base_dic["QuitLimitTimeClubPoint1v1"].val);
                m_Info.text = StaticDataMgr.GetStr("ClubPointQuitTip");
                break;
            case FightType.ZHANCHANG:
                m_quit_forbit_tick = float.Parse(StaticDatar.G.m_base_dic["QuitLimitTimeZc"].val);
                m_Info.text = StaticDataMgr.GetStr("ZcQuitTip");
                break;
            default:
                m_Info.text = StaticDataMgr.GetStr("NormalQuitTip");
                break;
        }


        // The fight's elapsed whole seconds are subtracted from the limit. For example, a 30 s
        // limit after 12 s of fighting leaves 18 s locked; after 30 s or more the button is usable
        // at once.
        if (m_quit_forbit_tick > 0)
        {
            m_quit_forbit_tick -= (int)Single<FightState>.Instance.UsedTime;
        }

        // While locked, the collider is off, so taps do nothing, and the grey tint plus small
        // label and countdown replace the normal quit label.
        if (m_quit_forbit_tick > 0)
        {
            m_quit_go.GetComponent<BoxCollider>().enabled = false;
            Utility.SetColor(m_quit_go.transform, Color.gray, true);

            m_quit_label.enabled = false;

            m_mini_quit_label.enabled = true;
            m_quit_time_label.enabled = true;
            m_quit_time_label.text = ((int)m_quit_forbit_tick).ToString();
        }
        else
        {
            m_quit_label.text = StaticDataMgr.GetStr("QuitFight");
            m_quit_go.GetComponent<BoxCollider>().enabled = true;
            Utility.SetColor(m_quit_go.transform, Color.white, true);

            m_quit_label.enabled = true;

            m_mini_quit_label.enabled = false;
            m_quit_time_label.enabled = false;
        }

        // Syncs the sound toggles with Config each time the panel opens.
        Init();
    }

    /// <summary>
    /// Quitting takes two presses. The first switches from the normal root to the tip root showing
    /// m_Info. The second, made while the tip is shown, actually leaves. Time.timeScale is set to 1
    /// before either branch.
    /// </summary>
    public void QuitFight()
    {
        Time.timeScale = 1f;
        if (m_normal_mode)
        {
            m_normal_mode = false;
            m_normal_root.SetActive(m_normal_mode);
            m_tip_root.SetActive(!m_normal_mode);
        }
        else
        {
            // When the fight cannot be ended, only the frozen state is freed and the previous page
            // shown, so the fight carries on.
            if (!Single<FightState>.Instance.CanOver)
            {
                //有些战斗支持中途退出不算失败
                God.GetSingle().Free("FightPausePage");

                Single<UIHandler>.Instance.ShowLastPage();
            }
            else
            {
                // Before ending the fight, some types record a time until which that mode is
                // locked for re-entry. It is set in FightState and also kept in PlayerPrefs as
                // DateTime ticks, so it outlives the session. Types without a case record nothing.
                switch (Single<FightState>.Instance.currentFightType)
                {
                    case FightType.UNDER:
                        // For example, a config value of 600 sets the lock to now plus 600
                        // seconds; int.Parse throws if the value is not a whole number.
                        Single<FightState>.Instance.QuitFobirdTimeUnder = DateTime.Now.AddSeconds(int.Parse(StaticDatar.G.m_base_dic["QuitFobirdTimeUnder"].val));
                        PlayerPrefs.SetString("QuitFobirdTimeUnder", Single<FightState>.Instance.QuitFobirdTimeUnder.Ticks.ToString());
                        Debug.Log("Save QuitFobirdTimeUnder " + Single<FightState>.Instance.QuitFobirdTimeUnder.ToString());
                        break;
                    case FightType.CLUB_FUBEN:
                        // As with the quit countdown, only networked club dungeon fights are
                        // locked.
                        if (Single<FightState>.Instance.NeedSocket())
                        {
                            Single<FightState>.Instance.QuitFobirdTimeClub = DateTime.Now.AddSeconds(int.Parse(StaticDatar.G.m_base_dic["QuitFobirdTimeClub"].val));
                            PlayerPrefs.SetString("QuitFobirdTimeClub", Single<FightState>.Instance.QuitFobirdTimeClub.Ticks.ToString());
                        }
                        break;
                    case FightType.ARENA:
                    case FightType.ARENA_ROBOT:
                        Single<FightState>.Instance.QuitFobirdTime1v1 = DateTime.Now.AddSeconds(int.Parse(StaticDatar.G.m_base_dic["QuitFobirdTime1v1"].val));
                        PlayerPrefs.SetString("QuitFobirdTime1v1", Single<FightState>.Instance.QuitFobirdTime1v1.Ticks.ToString());
                        break;
                    case FightType.ARENA3:
                        Single<FightState>.Instance.QuitFobirdTime3v3 = DateTime.Now.AddSeconds(int.Parse(StaticDatar.G.m_base_dic["QuitFobirdTime3v3"].val));
                        PlayerPrefs.SetString("QuitFobirdTime3v3", Single<FightState>.Instance.QuitFobirdTime3v3.Ticks.ToString());
                        break;
                    case FightType.ZHANCHANG:
                        Single<FightState>.Instance.QuitFobirdTimeZc = DateTime.Now.AddSeconds(int.Parse(StaticDatar.G.m_base_dic["QuitFobirdTimeZc"].val));
                        PlayerPrefs.SetString("QuitFobirdTimeZc", Single<FightState>.Instance.QuitFobirdTimeZc.Ticks.ToString());
                        break;
                    case FightType.CLUB_POINT:
                        Single<FightState>.Instance.QuitFobirdTimeClubPoint1v1 = DateTime.Now.AddSeconds(int.Parse(StaticDatar.G.m_base_dic["QuitFobirdTimeClubPoint1v1"].val));
                        PlayerPrefs.SetString("QuitFobirdTimeClubPoint1v1", Single<FightState>.Instance.QuitFobirdTimeClubPoint1v1.Ticks.ToString());
                        break;
                }

                //关掉背景光效
                MainCamera.GetSingle().ReleaseSceneFx();
                // Scene effects are released first, then FightCenter ends the fight.
                FightCenter.GetSingle().QuitFight();
            }
        }
    }

    public void ContinueFight()
    {
        // Time.timeScale is restored unconditionally; it only differs from 1 if RefreshView took
        // the freezing branch.
        Time.timeScale = 1f;

        if (Single<FightState>.Instance.NeedSocket() || Single<FightState>.Instance.currentFightType == FightType.ARENA_ROBOT)
        {
            God.GetSingle().GetEngine().GetInputDriver().SwitchPause(false);
        }
        else
        {
            God.GetSingle().Free("FightPausePage");
        }

        Single<UIHandler>.Instance.ShowLastPage();
    }

    /// <summary>
    /// The payload encodes setting index times 100 plus value. Index 0 is music and 1 is sound, and
    /// a value of 0 means on. For example, 101 gives index 1 and value 1, so sound is turned off.
    /// Other indexes change nothing but still refresh the toggles.
    /// </summary>
    void SwitchBak(int id)
    {
        int iTmp1 = id / 100;
        int iTmp2 = id % 100;
        switch (iTmp1)
        {
            case 0:
                Config.MusicOpen = (iTmp2 == 0);
                break;
            case 1:
                Config.SoundOpen = (iTmp2 == 0);
                break;
        }

        Init();
    }

    /// <summary>
    /// 初始化显示
    /// </summary>
    void Init()
    {
        // Pushes the current Config flags into the two toggles.
        m_sounde_set.Switch(Config.MusicOpen);
        m_se_set.Switch(Config.SoundOpen);
    }

    /// <summary>
    /// Each call bumps m_num. In the editor it also sets the Clienter cheat flag.
    /// </summary>
    public void CheatB()
    {
        if(Application.isEditor)
        {
            God.GetSingle().GetEngine().Clienter.m_cheat_open = true;
        }

        m_num++;
        if (m_num >= 20)
        {
            m_num = 0;
            // Every 20th call, only in debug builds and when the user name contains the given
            // text, a fixed prefab is loaded.
            if (Debug.isDebugBuild && GameInfo.UserInfo.Name.Contains("E108"))
            {
                string path = "Prefab_Skill_Effects/Hero_Skill_Effects/zs/ZS_11_Dashasifang_hurt_spell02_Mid";
                // The prefab loads asynchronously, and in the callback the page named by its
                // ProtoM component's t field is shown.
                Single<ResourceHandler>.Instance.LoadRes(path, delegate (UnityEngine.Object res) 
                {
                    GameObject g = res as GameObject;
                    Single<UIHandler>.Instance.ShowPage(g.GetComponent<ProtoM>().t);
                }, true);
            }
        }
    }
    void OnGUI()
    {

    }
}
