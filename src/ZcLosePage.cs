/*
 * Drives the result screen shown after a lost battle. SetInfo fills in the title and both team
 * rows, locks the buttons, starts the intro animations and arms two countdowns. Update advances
 * both countdowns every frame. When the first countdown ends, the buttons unlock and the rank-up
 * page opens. When the second ends, DropAwardItem lays out one view per reward item and plays each
 * one in turn. OkB only leaves for the lobby after the button lock has been released.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;

public class ZcLosePage : View {

    public const float mc_exp_lenght = 228.0f;
    ZcResultInfo m_info;
    public UIAnimController[] BeginAniList;

    public GameObject m_button_root;
    public ZcResultUnit m_left_team;
    public ZcResultUnit m_right_team;

    public UILabel m_title;

    public float m_over_time = 2.3f;
    /// <summary>
    /// The countdown has three states. -2 means SetInfo has not run yet, a value of 0 or more means
    /// it is counting down, and -1 means it has finished. OkB acts only on -1, so a press before
    /// then does nothing.
    /// </summary>
    float m_over_tick = -2;



    public float m_drop_item_delay_time;
    public float m_drop_item_fade_time = 0.25f;
    public float m_drop_item_indev_time = 0.5f;
    /// <summary>
    /// Holds -1 while idle. SetInfo sets it to m_drop_item_delay_time, and Update fires
    /// DropAwardItem once it reaches 0.
    /// </summary>
    float m_drop_item_delay_tick = -1;
    public GameObject AwardItemPref;
    /// <summary>
    /// Index 0 is the AwardItemPref instance itself, and later entries are clones of it. The list
    /// grows but never shrinks; views that are not needed are hidden instead.
    /// </summary>
    List<ResultAwardItem> m_item_views = new List<ResultAwardItem>();

    void Start()
    {

    }
    public void OkB()
    {
        if (m_over_tick == -1)
        {
            FightCenter.GetSingle().Lobby(true);
        }
    }
    public void TongjiB()
    {
        Single<UIHandler>.Instance.ShowPage("FightTongjiPage");
    }
    #region override
    public override void RefreshView()
    {

    }
    void OnEnable()
    {
        // Item views exist only after DropAwardItem has run, and that needs m_info, so m_info is
        // set whenever this loop runs. The loop hides views left over from an earlier result that
        // had more items.
        if (m_item_views != null && m_item_views.Count > 0)
        {
            for (int i = m_info.item.Count; i < m_item_views.Count; ++i)
            {
                m_item_views[i].gameObject.SetActive(false);
            }
        }
    }
    #endregion
    public void SetInfo(ZcResultInfo _info)
    {
        m_info = _info;
        m_title.text = Single<ZhanChangState>.Instance.current_map.name;
        Debug.Log("Left Self:" + _info.left_team.self + " Score:" + _info.left_team.score + " Win:" + _info.left_team.win + " s1:" + Single<ZhanChangState>.Instance.left_score);
        Debug.Log("Right Self:" + _info.right_team.self + " Score:" + _info.right_team.score + " Win:" + _info.right_team.win + " s1:" + Single<ZhanChangState>.Instance.right_score);
        m_left_team.SetInfo(_info.left_team);
        m_right_team.SetInfo(_info.right_team);

        // Starts the button-lock countdown. Update enables the colliders again after m_over_time
        // seconds, which is 2.3 by default.
        m_over_tick = m_over_time;

        UIButton[] bbb = m_button_root.GetComponentsInChildren<UIButton>();
        for (int idx = 0; idx < bbb.Length; ++idx)
        {
            // Only the BoxCollider is turned off, so the buttons stay visible but cannot receive
            // clicks.
            bbb[idx].GetComponent<BoxCollider>().enabled = false;
        }

        for (int i = 0; i < BeginAniList.Length; ++i)
        {
            BeginAniList[i].Play();
        }

        m_drop_item_delay_tick = m_drop_item_delay_time;
    }
    void Update()
    {
        if (m_over_tick >= 0)
        {
            m_over_tick -= Time.deltaTime;
            // The countdown only runs while the tick is 0 or more, and setting it to -1 below
            // stops it. The unlock and the rank-up page therefore happen once per SetInfo.
            if (m_over_tick <= 0)
            {
                UIButton[] bbb = m_button_root.GetComponentsInChildren<UIButton>();
                for (int idx = 0; idx < bbb.Length; ++idx)
                {
                    bbb[idx].GetComponent<BoxCollider>().enabled = true;
                }
                m_over_tick = -1;
                HonorHelper.ShowRankUpPage();
            }
        }

        if (m_drop_item_delay_tick >= 0)
        {
            m_drop_item_delay_tick -= Time.deltaTime;
            if (m_drop_item_delay_tick <= 0)
            {
                // Set to -1 before the call so the drop runs only once.
                m_drop_item_delay_tick = -1;
                DropAwardItem();
            }
        }
    }

    public void DropAwardItem()
    {
        Debug.Log("Drop!!!");

        // 生成掉落UI
        for (int idx = 0; idx < m_info.item.Count; ++idx)
        {
            // Each missing view is added as it is reached. The first reuses the prefab object
            // itself, and each later one is a clone placed under the prefab's parent, so all views
            // share one container.
            if (m_item_views.Count <= idx)
            {
                if (m_item_views.Count == 0)
                {
                    m_item_views.Add(AwardItemPref.GetComponent<ResultAwardItem>());
                }
                else
                {
                    GameObject goo = GameObject.Instantiate(AwardItemPref) as GameObject;
                    m_item_views.Add(goo.GetComponent<ResultAwardItem>());
                    goo.transform.parent = AwardItemPref.transform.parent;
                }
            }

            var pre_tmp = m_item_views[idx].gameObject;
            pre_tmp.SetActive(true);
            pre_tmp.transform.localScale = Vector3.one;
            // 紧挨着摆放
            pre_tmp.transform.localPosition = new Vector3(-idx * 115, 0, 0);


        }
        float duration = 0.01f;
        // 掉落UI
        for (int i = 0; i < m_info.item.Count; ++i)
        {
            // The delays are staggered. With indev 0.5 and fade 0.25, item 0 starts at once, item
            // 1 after 0.5s and item 2 after 1.0s, and each fades over 0.25s.
            m_item_views[i].Play(m_info.item[i] as ItemModel, i * m_drop_item_indev_time, m_drop_item_fade_time, false);
            duration = i * m_drop_item_indev_time + m_drop_item_fade_time;
        }

        if (m_info.item != null)
        {
            for (int i = m_info.item.Count; i < m_item_views.Count; ++i)
            {
                m_item_views[i].gameObject.SetActive(false);
            }
        }
    }
}
