/*
 * Full-screen battlefield selection page. On every refresh it switches the scene to the
 * battlefield background, hooks the back button, and updates one panel per configured battle map.
 * The first refresh calls SetInfo on each panel, while later ones only recheck the panel limits.
 * It also shows today's honor against the VIP daily cap.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using ProtoBuf;
using System;
using ElnoDor;


public class ZhanChangPage : View {
    public List<ParticleScaler> particles;

    const float mc_panel_width = 380.0f;
    bool m_init = false;
    public ZhanChangPanel[] m_zc_pane_list;

    public UILabel m_day_max_ry_label;
    public UILabel m_day_ry_label;

    public override bool FullScreen
    {
        get
        {
            return true;
        }
    }
    private Menubar menuBar;

    void Awake()
    {
        // The menubar is created once, when the page wakes, and RefreshView then sets its back
        // callback on each refresh.
        menuBar = Single<UIHandler>.Instance.CreateUnit("Menubar", typeof(Menubar), transform, 1, Components).GetComponent<Menubar>();
        foreach (var each in particles)
        {
            each.CheckAndApplyScale();
        }
    }

    void Start()
    {

    }

    void OnDisable()
    {
        // Hides the background that LoadPvpScene sets, so it does not stay on screen after the
        // page closes.
        MonoSingle<BGSetting>.Instance.HideBG();
    }

    void Close()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }
    #region override
    public override void RefreshView()
    {
        base.RefreshView();
        LoadPvpScene();
        menuBar.SetBack(new CallBack(Close));





        // Every loop here stops at the shorter of the map list and the panel array. With 5 maps
        // and 3 panels, only maps 0 to 2 are shown.
        if (!m_init)
        {
            m_init = true;
            for (int i = 0; i < StaticDatar.G.m_battleMap_list.Count; ++i)
            {
                if (i >= m_zc_pane_list.Length)
                {
                    break;
                }
                JDbattleMap data = StaticDatar.G.m_battleMap_list[i];
                m_zc_pane_list[i].SetInfo(data);
            }
        }
        else
        {
            for (int i = 0; i < StaticDatar.G.m_battleMap_list.Count; ++i)
            {
                if (i >= m_zc_pane_list.Length)
                {
                    break;
                }
                m_zc_pane_list[i].RefreshLimitUI();
            }
        }
        // The cap comes from the VIP table entry for the player's VIP level. The label reads
        // "/cap" and sits next to the earned count.
        m_day_max_ry_label.text = "/" + StaticDatar.G.m_vip_dic[GameInfo.UserInfo.Vip].dayHonor;
        m_day_ry_label.text = Single<ZhanChangState>.Instance.day_honor.ToString();
        // The gradient turns on once the daily honor reaches or goes past the cap.
        if (Single<ZhanChangState>.Instance.day_honor >= StaticDatar.G.m_vip_dic[GameInfo.UserInfo.Vip].dayHonor)
        {
            m_day_ry_label.applyGradient = true;
        }
        else
        {
            m_day_ry_label.applyGradient = false;
        }

        for (int i = 0; i < StaticDatar.G.m_battleMap_list.Count; ++i)
        {
            if (i >= m_zc_pane_list.Length)
            {
                break;
            }
            JDbattleMap data = StaticDatar.G.m_battleMap_list[i];
            // Runs on every refresh and clears each panel's entry lock, so that its buttons
            // respond again.
            m_zc_pane_list[i].RefreshView();
        }
    }


    #endregion
    void LoadPvpScene()
    {
        World.GetSingle().SetMainCity(false);
        MonoSingle<BGSetting>.Instance.SetBG("zc_bg", false, true);
        MonoSingle<UIScene>.Instance.HideSelfAvatar();
    }



    void Update()
    {

    }

    public void ShopB(GameObject go)
    {
        Single<UIHandler>.Instance.ShowPage("HonorPage&zhanchang");
    }

    public void OnGuide()
    {
        GuidePage.ShowGuide(26);
    }
}
