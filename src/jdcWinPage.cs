/*
 * Shows the JDC victory screen in stages: player details and experience bar, then gold and
 * experience counting up, then a staggered drop of award items, then unlocked buttons. SetInfo
 * stores the info and runs Init, which resets the counters to 0, disables every button collider
 * and arms m_exp_coin_fade_tick for one second. Update drives the rest as a chain of timers, each
 * using -1 as idle. The count-up arms a 0.2 second drop delay, the drop starts m_over_tick, and
 * the end of m_over_tick re-enables the buttons. OkB goes to the lobby only while m_over_tick is
 * -1.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class JDCWinPage : View
{
    public const float mc_exp_lenght = 228f;
    const int mc_max = 4;
    public float m_drop_item_fade_time = 0.25f;
    public float m_drop_item_indev_time = 0.5f;
    JDCJieSuanInfo m_info;
    public UILabel m_name_label;
    public UILabel m_level_label;
    public UILabel m_add_exp_label;
    public UISprite m_exp_line;
    public UIAnimController[] BeginAniList;
    public GameObject m_button_root;
    public GameObject AwardItemPref;
    public float m_drop_item_delay_time;
    public UILabel Title;
    public UILabel m_lunci_label;
    public UISprite m_head_sprite;
    public UISprite m_frame_sprite;

    List<ResultAwardItem> m_item_views = new List<ResultAwardItem>();
    float m_drop_item_delay_tick = -1f;
    public UILabel m_money_label;
    public UILabel m_exp_label;

    /// <summary>
    /// Countdown for the gold and experience count-up; Init sets it to 1.0, matching
    /// m_exp_coin_fade_time.
    /// </summary>
    float m_exp_coin_fade_tick = -1.0f;
    float m_exp_coin_fade_time = 1.0f;
    public float m_over_time = 2.3f;
    /// <summary>
    /// -1 means idle; it stays -1 through the count-up and the drop delay, and only the drop step
    /// in Update starts the countdown.
    /// </summary>
    float m_over_tick = -1.0f;
    // Use this for initialization
    void Start()
    {

    }
    public void OkB()
    {
        if (m_over_tick == -1.0f)
        {
            FightCenter.GetSingle().Lobby(true);
        }
    }
    void EmptySceneDel()
    {
    }
    public override void RefreshView()
    {
    }
    public void SetInfo(JDCJieSuanInfo _info)
    {
        m_info = _info;
        Init();
    }
    void Update()
    {
        // Bars under 15 units wide are hidden, checked every frame.
        if (m_exp_line.width < 15)
            m_exp_line.enabled = false;
        else
            m_exp_line.enabled = true;

        if (m_exp_coin_fade_tick >= 0f)
        {
            m_exp_coin_fade_tick -= Time.deltaTime;
            if (m_exp_coin_fade_tick <= 0f)
            {
                m_exp_coin_fade_tick = -1f;
                m_money_label.text = m_info.gold.ToString();
                m_exp_label.text = m_info.exp.ToString();

                // The drop waits 0.2 seconds after the count-up finishes.
                m_drop_item_delay_tick = 0.2f;
            }
            else
            {
                // temp_f runs from 0 to 1 as the tick falls: with 0.25 s left, 1 - 0.25 / 1.0 =
                // 0.75, so 200 gold shows as 150.
                float temp_f = 1 - (m_exp_coin_fade_tick / m_exp_coin_fade_time);
                m_money_label.text = ((int)Mathf.Lerp(0,m_info.gold, temp_f)).ToString();
                m_exp_label.text = ((int)Mathf.Lerp(0, m_info.exp, temp_f)).ToString();
            }
        }
        if (m_drop_item_delay_tick >= 0f)
        {
            m_drop_item_delay_tick -= Time.deltaTime;
            if (m_drop_item_delay_tick <= 0f)
            {
                m_drop_item_delay_tick = -1f;
                DropAwardItem();
                // The button countdown starts together with the drop, not after the items finish
                // animating.
                m_over_tick = m_over_time;
            }
        }
        if (m_over_tick >= 0f)
        {
            m_over_tick -= Time.deltaTime;
            if (m_over_tick <= 0f)
            {
                foreach (UIButton button in m_button_root.GetComponentsInChildren<UIButton>())
                {
                    button.GetComponent<BoxCollider>().enabled = true;
                }
                m_over_tick = -1f;
            }
        }
    }
    public void Init()
    {
        m_money_label.text = "0";
        m_exp_label.text = "0";
        m_name_label.text = GameInfo.UserInfo.Name;
        Title.text = m_info.title;
        Title.gradientTop = Utility.GetQualityColor((Utility.QualityColor)Single<AdventureKinData>.Instance.hard);
        m_head_sprite.spriteName = "zhiye0" + m_info.zhiye;
        // Bar width is exp_pros_record times 228 units, so 0.25 gives 57.
        m_exp_line.width = (int)(m_info.exp_pros_record * mc_exp_lenght);
        if (m_exp_line.width < 15)
            m_exp_line.enabled = false;
        else
            m_exp_line.enabled = true;
        m_level_label.text = GameInfo.UserInfo.Level.ToString();
        m_exp_coin_fade_tick = 1.0f;
        foreach (UIButton button in m_button_root.GetComponentsInChildren<UIButton>())
        {
            button.GetComponent<BoxCollider>().enabled = false;
        }
        m_add_exp_label.text = ((int)(GameInfo.UserInfo.ExpProgress * 100)).ToString() + "%";
        for (int i = 0; i < BeginAniList.Length; i++)
        {
            BeginAniList[i].Play();
        }
        //初始化 掉落
        for (int i = 0; i < m_item_views.Count; i++)
        {
            // Resets item views pooled by a previous result before the new drop.
            m_item_views[i].Clear();
        }

        // Round counter text from the "theround" localization key, with cur/max wrapped in yellow.
        m_lunci_label.text = Localization.Get("theround", Utility.YellowColor("" +  m_info.curCount + "/" +m_info.maxCount));

        if (m_frame_sprite != null)
        {
            // The frame icon is looked up by the first skin entry, which must exist in the
            // head-frame table.
            m_frame_sprite.spriteName = StaticDatar.G.m_HeadFrame_dic[GameInfo.UserInfo.skin[0]].icon;
        }
    }

    public void DropAwardItem()
    {
        Debug.Log("Drop!!!");
        for (int i = 0; i < m_info.item_list.Count; i++)
        {
            // Views are pooled; new ones are cloned from the prefab and parented beside it.
            if (m_item_views.Count <= i)
            {
                GameObject unit_go = GameObject.Instantiate(AwardItemPref) as GameObject;
                m_item_views.Add(unit_go.GetComponent<ResultAwardItem>());
                unit_go.transform.parent = AwardItemPref.transform.parent;
            }
            m_item_views[i].gameObject.SetActive(true);
            m_item_views[i].gameObject.transform.localScale = Vector3.one;
            // Items run right to left, 115 units apart, so the second item sits at x = -115.
            m_item_views[i].gameObject.transform.localPosition = new Vector3(-i * 115, 0f, 0f);
        }
        for (int i = 0; i < m_info.item_list.Count; i++)
        {
            // Each item starts i * m_drop_item_indev_time later (0.5 s apart by default), and the
            // last argument is always false here.
            m_item_views[i].Play(m_info.item_list[i] as ItemModel, i * m_drop_item_indev_time, m_drop_item_fade_time, false);
        }
        if (m_info.item_list != null)
        {
            // Hides pooled views beyond the current item count.
            for (int i = m_info.item_list.Count; i < m_item_views.Count; i++)
            {
                m_item_views[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Re-enables the buttons and returns m_over_tick to -1, the same end state that Update's
    /// countdown reaches.
    /// </summary>
    void ButtonFinish()
    {
        foreach (UIButton button in m_button_root.GetComponentsInChildren<UIButton>())
        {
            button.GetComponent<BoxCollider>().enabled = true;
        }
        m_over_tick = -1;
    }
}
