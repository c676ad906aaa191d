/*
 * Two result screens shown after a fight fill their widgets from a ZsdJieSuanInfo passed to
 * SetInfo, which calls Init and then DropAwardItem. Both lock their buttons' colliders and use
 * m_over_tick as a small state machine: -2 before setup, a countdown in seconds decremented in
 * Update, and -1 once it ends and the colliders are re-enabled. OkB and RefreshView act only in
 * the -1 state, so returning to the lobby and the guide checks wait for the countdown. Award icons
 * come from a pool of AwardItemPref clones that grows as needed and is reused across showings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;


/// <summary>
/// Loss result page: shows name, level, experience bar, paiming and best value, then the award
/// items.
/// </summary>
public class ZsdLosePage : GameCore.View
{
    #region 变量定义
    private const int mc_max = 4;

    /// <summary>
    /// Full pixel width of the experience bar; a progress of 0.5 gives a width of 114.
    /// </summary>
    public const float mc_exp_lenght = 228;

    /// <summary>
    /// Init loads this into m_over_tick, but DropAwardItem, called at the end of Init, overwrites
    /// it with m_quick_over_time, so this page unlocks after 2.3 seconds.
    /// </summary>
    public float m_over_time = 4;
    private float m_quick_over_time = 2.3f;

    private ZsdJieSuanInfo m_info;

    #region 视图

    public UILabel m_name_label;

    public UILabel m_level_label;
    public UILabel m_add_exp_label;
    public UISprite m_exp_line;
    public UIAnimController[] BeginAniList;

    public GameObject m_button_root;

    public UILabel m_score_label;
    public UISprite m_head_sprite;
    public UILabel m_best;


    public GameObject AwardItemPref;
    #endregion
    /// <summary>
    /// -2 means not yet set up, zero or more is a countdown in seconds, -1 means the buttons are
    /// unlocked.
    /// </summary>
    private float m_over_tick = -2;

    private float m_drop_item_fade_time = 0.25f;
    /// <summary>
    /// Delay between the starts of successive award animations; the item at index 2 starts after 1
    /// second.
    /// </summary>
    private float m_drop_item_indev_time = 0.5f;

    //显示的奖励组件
    List<ResultAwardItem> m_item_views = new List<ResultAwardItem>();
    #endregion

    #region 组件

    // Use this for initialization
	void Start () {

	}
    void OnEnable()
    {
        // Hides pooled views so items from an earlier result do not show before DropAwardItem runs
        // again.
        if (m_item_views.Count > 0)
        {
            for (int i = 0; i < m_item_views.Count; i++)
            {
                m_item_views[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion


    #region 发送数据

    public void OkB()
    {
        // Clicks are ignored until Update finishes the countdown.
        if (m_over_tick == -1)
        {
            FightCenter.GetSingle().Lobby(true);
        }
    }
    public void ReFightB()
    {
	}
    private void EmptySceneDel()
    {
    }

    #endregion
    #region 渲染
    public override void RefreshView()
    {
        if (m_over_tick == -1)
        {
            // A pending level-up takes priority; otherwise the new-feature and EndAni guide checks
            // run.
            if (Single<GuideCenter>.Instance.cacheLevelUp > 0)
            {
                Single<GuideCenter>.Instance.CheckLevelUp();
            }
            else
            {
                if (Single<RiskState>.Instance.isFirstChallenge)
                {
                    Single<GuideCenter>.Instance.CheckNewOpen();
                }
                Single<GuideCenter>.Instance.CheckPoint("EndAni");
            }
        }
	}
    public void SetInfo(ZsdJieSuanInfo _info)
    {
        m_info = _info;

        Init();
    }

    void Update()
    {
        // Repeats the Init check each frame, keeping the bar hidden while its width is below 15
        // pixels.
        if (m_exp_line.width < 15)
        {
            m_exp_line.enabled = false;
        }
        else
        {
            m_exp_line.enabled = true;
        }

        if (m_over_tick >= 0)
        {
            m_over_tick -= Time.deltaTime;
            // On expiry the colliders come back, the state moves to -1 so this block stops
            // running, and the rank-up page is requested.
            if (m_over_tick <= 0)
            {
                foreach (var item in m_button_root.GetComponentsInChildren<UIButton>())
                {
                    item.GetComponent<BoxCollider>().enabled = true;
                }
                m_over_tick = -1;
                HonorHelper.ShowRankUpPage();
            }
        }
    }

    public void Init()
    {
        m_name_label.text = GameCore.GameInfo.UserInfo.Name;
        
        // For example, a zhiye of 3 gives the sprite name zhiye03.
        m_head_sprite.spriteName = "zhiye0" + m_info.zhiye;

        // Width is truncated to int: a progress of 0.05 gives 11 pixels, below 15, so the bar is
        // hidden.
        m_exp_line.width = (int)(m_info.exp_pros_record * mc_exp_lenght);

        if (m_exp_line.width < 15)
        {
            m_exp_line.enabled = false;
        }
        else
        {
            m_exp_line.enabled = true;
        }

        m_level_label.text = GameCore.GameInfo.UserInfo.Level.ToString();

        m_over_tick = m_over_time;

        foreach (var item in m_button_root.GetComponentsInChildren<UIButton>())
        {
            item.GetComponent<BoxCollider>().enabled = false;
        }

        // Truncates to a whole percentage: a progress of 0.456 shows 45%.
        m_add_exp_label.text = ((int)(GameCore.GameInfo.UserInfo.ExpProgress * 100)) + "%";

        for (int i = 0; i < BeginAniList.Length; i++)
        {
            BeginAniList[i].Play();
        }

        List<JDSystemOpen> open_ = new List<JDSystemOpen>();
        for (int i = 0; i < StaticDatar.G.m_SystemOpen_list.Count; i++)
        {
            var item = StaticDatar.G.m_SystemOpen_list[i];
            if (item.will_guide == 1 && item.lv <= GameCore.GameInfo.UserInfo.Level)
            {
                open_.Add(item);
            }
        }

        m_score_label.text = m_info.paiming.ToString();

        // A negative Ladder counts as no earlier value; otherwise the smaller number is shown, so
        // paiming 12 with Ladder 8 shows 8.
        if(GameCore.GameInfo.UserInfo.Ladder >= 0)
        {
            m_best.text = Mathf.Min(m_info.paiming, GameCore.GameInfo.UserInfo.Ladder).ToString();   
        }
        else
        {
            m_best.text = m_info.paiming.ToString();
        }

		DropAwardItem();
    }
    #endregion

    #region 诈尸


    public void DropAwardItem()
    {
        Debug.Log("ItemNum:" + m_info.item_list.Count);
        //我们先寻找已生成的奖励实例化组件，如果不够，则生成，将没用到的隐藏。
        for (int i = 0; i < m_info.item_list.Count; i++)
        {
            // The pool grows only when this result has more items than any earlier one; clones are
            // parented beside the prefab.
            if (m_item_views.Count <= i)
            {
                GameObject tmp = GameObject.Instantiate(AwardItemPref) as GameObject;
                m_item_views.Add(tmp.GetComponent<ResultAwardItem>());
                tmp.transform.parent = AwardItemPref.transform.parent;
            }
            m_item_views[i].gameObject.transform.localScale = Vector3.one;
            // Items run right to left, 115 units apart: index 2 sits at x = -230.
            m_item_views[i].gameObject.transform.localPosition = new Vector3(-i * 115, 0, 0);
            m_item_views[i].gameObject.SetActive(true);
        }
        

        // Replaces the countdown Init started; the buttons show now, but their colliders stay off
        // until it ends.
        m_over_tick = m_quick_over_time;

        m_button_root.SetActive(true);

        float ptm = 0.01f;

        //最后设置内容
        for (int j = 0; j < m_info.item_list.Count; j++)
        {
            m_item_views[j].gameObject.SetActive(true);
            // Item j starts after j * 0.5 seconds and fades in over 0.25 seconds.
            m_item_views[j].Play(m_info.item_list[j] as ItemModel, j * m_drop_item_indev_time, m_drop_item_fade_time);
            ptm = (j) * m_drop_item_indev_time + m_drop_item_fade_time;
        }

        if (m_info.item_list != null)
        {
            // Hides pooled views left over from a longer earlier result.
            for (int i = m_info.item_list.Count; i < m_item_views.Count; i++)
            {
                m_item_views[i].gameObject.SetActive(false);
            }
        }
    }
    #endregion
    
}

/// <summary>
/// Win result page: shows best paiming, both heroes and award items, and may open GetPage for the
/// paiming_list entries.
/// </summary>
public class ZsdWinPage : GameCore.View
{
    #region 变量定义
    private const int mc_max = 4;

    private float m_over_time = 4;
    private float m_quick_over_time = 2.3f;

    private float m_show_box_delay_time = 3.5f;
    /// <summary>
    /// Countdown for opening GetPage; Update runs it only while positive, so -1 means idle.
    /// </summary>
    private float m_show_delay_tick = -1;

    private ZsdJieSuanInfo m_info;

    #region 视图

    public UIAnimController[] BeginAniList;

    public GameObject m_button_root;

    public ZsdHero m_left_hero;

    public UILabel m_best_label;

    public ZsdHero m_right_hero;


    public GameObject AwardItemPref;
    #endregion
    private float m_over_tick = -2;

    private float m_drop_item_fade_time = 0.25f;
    private float m_drop_item_indev_time = 0.5f;

    //显示的奖励组件
    List<ResultAwardItem> m_item_views = new List<ResultAwardItem>();
    #endregion

    #region 组件

    // Use this for initialization
    void Start()
    {

    }
    void OnEnable()
    {
        if (m_item_views.Count > 0)
        {
            for (int i = 0; i < m_item_views.Count; i++)
            {
                m_item_views[i].gameObject.SetActive(false);
            }
        }
    }

    #endregion


    #region 发送数据

    public void OkB()
    {
        if (m_over_tick == -1)
        {
            FightCenter.GetSingle().Lobby(true);
        }
    }
    private void EmptySceneDel()
    {
    }

    #endregion



	#region 渲染
    public override void RefreshView()
    {
        if (m_over_tick == -1)
        {
            if (Single<GuideCenter>.Instance.cacheLevelUp > 0)
            {
                Single<GuideCenter>.Instance.CheckLevelUp();
            }
            else
            {
                if (Single<RiskState>.Instance.isFirstChallenge)
                {
                    Single<GuideCenter>.Instance.CheckNewOpen();
                }
                Single<GuideCenter>.Instance.CheckPoint("EndAni");
            }
        }
	}
    public void SetInfo(ZsdJieSuanInfo _info)
    {
        m_info = _info;

        Init();
    }

    void Update()
    {
        if (m_over_tick >= 0)
        {
            m_over_tick -= Time.deltaTime;
            if (m_over_tick <= 0)
            {
                foreach (var item in m_button_root.GetComponentsInChildren<UIButton>())
                {
                    item.GetComponent<BoxCollider>().enabled = true;
                }
                m_over_tick = -1;
            }
        }

        if (m_show_delay_tick > 0)
        {
            m_show_delay_tick -= Time.deltaTime;
            if (m_show_delay_tick <= 0)
            {
                m_show_delay_tick = -1;
                // Once GetPage exists, the callback copies paiming_list into a typed ItemModel
                // list for it.
                Single<GameCore.UIHandler>.Instance.ShowPage("GetPage", delegate(GameObject go)
                {
                    List<ItemModel> list = new List<ItemModel>();
                    for (int i = 0; i < m_info.paiming_list.Count; i++)
                    {
                        ItemModel item = m_info.paiming_list[i] as ItemModel;
                        list.Add(item);
                    }
                    go.GetComponent<GetPage>().SetInfo(list);
                });
                HonorHelper.ShowRankUpPage();

				// Buttons appear here at 3.5 seconds, but their colliders unlock only when
				// m_over_tick ends at 4 seconds.
				m_button_root.SetActive(true);
            }
        }
    }

    public void Init()
    {
        foreach (var item in m_button_root.GetComponentsInChildren<UIButton>())
        {
            item.GetComponent<BoxCollider>().enabled = false;
        }

        for (int i = 0; i < BeginAniList.Length; i++)
        {
            BeginAniList[i].Play();
        }

        for (int j = 0; j < m_item_views.Count; j++)
        {
            m_item_views[j].Clear();
        }

        // Stays hidden until DropAwardItem finds no paiming_list entries or the GetPage delay
        // ends.
        m_button_root.SetActive(false);

        List<JDSystemOpen> open_ = new List<JDSystemOpen>();
        for (int i = 0; i < StaticDatar.G.m_SystemOpen_list.Count; i++)
        {
            var item = StaticDatar.G.m_SystemOpen_list[i];
            if (item.will_guide == 1 && item.lv <= GameCore.GameInfo.UserInfo.Level)
            {
                open_.Add(item);
            }
        }

        if (GameCore.GameInfo.UserInfo.Ladder >= 0)
        {
            int curRank = m_info.paiming;
            int prevRank = GameCore.GameInfo.UserInfo.Ladder;
            m_best_label.text = Mathf.Min(curRank, prevRank).ToString();

			// A smaller paiming is written back under the "ladder" key, so paiming 5 against
			// Ladder 9 stores 5.
			if (m_info.paiming < GameCore.GameInfo.UserInfo.Ladder)
			{
                GameCore.GameInfo.UserInfo.SetElement("ladder", m_info.paiming);
			}
        }
        else
        {
            m_best_label.text = m_info.paiming.ToString();
        }

        DropAwardItem();
    }
    #endregion

    #region 诈尸


    public void DropAwardItem()
    {
        Debug.Log("ItemNum:" + m_info.item_list.Count);
        //我们先寻找已生成的奖励实例化组件，如果不够，则生成，将没用到的隐藏。
        for (int i = 0; i < m_info.item_list.Count; i++)
        {
            if (m_item_views.Count <= i)
            {
                GameObject tmp = GameObject.Instantiate(AwardItemPref) as GameObject;
                m_item_views.Add(tmp.GetComponent<ResultAwardItem>());
                tmp.transform.parent = AwardItemPref.transform.parent;
            }
            m_item_views[i].gameObject.transform.localScale = Vector3.one;
            m_item_views[i].gameObject.transform.localPosition = new Vector3(-i * 115, 0, 0);
            m_item_views[i].gameObject.SetActive(true);
        }


        // With entries, GetPage opens at 3.5 seconds and buttons unlock at 4; otherwise buttons
        // show at once and unlock after 2.3 seconds.
        if (m_info.paiming_list.Count > 0)
        {
            m_show_delay_tick = m_show_box_delay_time;
            m_over_tick = m_over_time;
        }
        else
        {
            m_show_delay_tick = -1;

            m_over_tick = m_quick_over_time;

			m_button_root.SetActive(true);
        }

        float ptm = 0.01f;

        //最后设置内容
        for (int j = 0; j < m_info.item_list.Count; j++)
        {
            m_item_views[j].gameObject.SetActive(true);
            m_item_views[j].Play(m_info.item_list[j] as ItemModel, j * m_drop_item_indev_time, m_drop_item_fade_time);
            ptm = (j) * m_drop_item_indev_time + m_drop_item_fade_time;
        }

        if (m_info.item_list != null)
        {
            for (int i = m_info.item_list.Count; i < m_item_views.Count; i++)
            {
                m_item_views[i].gameObject.SetActive(false);
            }
        }

        // Both hero widgets are filled after the award animations have been started.
        m_left_hero.SetInfo(m_info.left);
        m_right_hero.SetInfo(m_info.right);
    }
    #endregion

}
