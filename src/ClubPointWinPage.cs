/*
 * Shows the club-point result: both heroes, the score with its change, then a staggered drop of
 * award items, and finally unlocks the buttons. SetInfo fills the labels, disables every button
 * collider and starts m_over_tick. Update counts m_over_tick down and calls PlayCenterAni, which
 * arms m_drop_item_delay_tick; Update then counts that down and calls DropAwardItem. DropAwardItem
 * plays the items and starts ButtonAni, whose callback ButtonFinish re-enables the colliders. Both
 * tick fields use -1 as their idle value, so nothing in this chain starts until SetInfo runs.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class ClubPointWinPage : View
{
    public const float mc_exp_lenght = 228f;
    public UIAnimController[] BeginAniList;
    public GameObject m_button_root;
    ClubPointResultInfo m_info;
    public UILabel m_score_label;
    public UILabel m_change_label;
    public ClubPointHero m_left_hero;
    public ClubPointHero m_right_hero;
    public UISprite m_arrow_sprite;
    public GameObject AwardItemPref;
    public float m_over_time = 1.8f;
    /// <summary>
    /// Counts down from m_over_time after SetInfo; -1 means idle, and -1 is also the only value at
    /// which OkB leaves for the lobby.
    /// </summary>
    float m_over_tick = -1.0f;
	public UIAnimController ButtonAni;
    List<ResultAwardItem> m_item_views = new List<ResultAwardItem>();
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
    void ButtonFinish()
    {
        foreach (UIButton button in m_button_root.GetComponentsInChildren<UIButton>())
        {
            button.GetComponent<BoxCollider>().enabled = true;
        }
        m_over_tick = -1f;
    }
    public override void RefreshView()
    {
        
    }
    public float m_drop_item_fade_time = 0.25f;
    public float m_drop_item_indev_time = 0.5f;
    public float m_drop_item_delay_time = 0.5f;
    /// <summary>
    /// Armed by PlayCenterAni and counted down in Update; -1 means no drop is pending.
    /// </summary>
    float m_drop_item_delay_tick = -1f;
    public void DropAwardItem()
    {
        for (int i = 0; i < m_info.item_list.Count; i++)
        {
            // Item views are pooled: a view is instantiated only when the list is shorter than the
            // item count, and each copy is parented beside the prefab.
            if (m_item_views.Count <= i)
            {
                GameObject unit_go = GameObject.Instantiate(AwardItemPref) as GameObject;
                m_item_views.Add(unit_go.GetComponent<ResultAwardItem>());
                unit_go.transform.parent = AwardItemPref.transform.parent;
            }
            m_item_views[i].gameObject.transform.localScale = Vector3.one;
            // Items are laid out right to left, 115 units apart, so the third item (i = 2) sits at
            // x = -230.
            m_item_views[i].gameObject.transform.localPosition = new Vector3(-i * 115, 0f, 0f);
            m_item_views[i].gameObject.SetActive(true);
        }
        float drop_time = 0.01f;
        for (int i = 0; i < m_info.item_list.Count; i++)
        {
            m_item_views[i].gameObject.SetActive(true);
            m_item_views[i].Play(m_info.item_list[i] as ItemModel, i * m_drop_item_indev_time, m_drop_item_fade_time, m_info.has_box);
            // Ends as the time the last item's animation finishes: with three items, 0.5 spacing
            // and 0.25 fade, 2 * 0.5 + 0.25 = 1.25. With no items it stays 0.01.
            drop_time = i * m_drop_item_indev_time + m_drop_item_fade_time;
        }
        // ButtonFinish runs after drop_time, so the buttons stay locked until the last item has
        // dropped.
        ButtonAni.Play(() =>
        {
            ButtonFinish();
        }, drop_time);

        if (m_info.item_list != null)
        {
            // Views left over from an earlier, longer item list are hidden.
            for (int i = m_info.item_list.Count; i < m_item_views.Count; i++)
            {
                m_item_views[i].gameObject.SetActive(false);
            }
        }
    }
    public void SetInfo(ClubPointResultInfo _info)
    {
        m_info = _info;
        // Only the first entry of each hero list is shown, so both lists need at least one
        // element.
        m_left_hero.SetInfo(_info.left_hero_list[0]);
        m_right_hero.SetInfo(_info.right_hero_list[0]);

        foreach (UIButton button in m_button_root.GetComponentsInChildren<UIButton>())
        {
            button.GetComponent<BoxCollider>().enabled = false;
        }
        for (int i = 0; i < BeginAniList.Length; i++)
        {
            BeginAniList[i].Play();
        }
        
        m_score_label.text = _info.score.ToString();
        m_change_label.text = _info.change.ToString();
        // The arrow sits 20 units right of the score label's width, and the change label sits just
        // after the arrow. A score at x 0 with width 60 puts the arrow at 80, and an arrow 30 wide
        // puts the change label at 105.
        m_arrow_sprite.transform.localPosition = m_score_label.transform.localPosition + new Vector3(m_score_label.width + 20f, 0f, 0f);
        m_change_label.transform.localPosition = m_arrow_sprite.transform.localPosition + new Vector3(m_arrow_sprite.width - 5f, 0f, 0f);

        // Clears views pooled by a previous DropAwardItem before the new drop plays.
        for (int i = 0; i < m_item_views.Count; i++)
        {
            m_item_views[i].Clear();
        }
        m_over_tick = m_over_time;
    }
    void Update()
    {
        if (m_over_tick >= 0f)
        {
            m_over_tick -= Time.deltaTime;
            if (m_over_tick <= 0f)
            {
                PlayCenterAni();
                m_over_tick = -1f;
            }
        }
        if (m_drop_item_delay_tick >= 0f)
        {
            m_drop_item_delay_tick -= Time.deltaTime;
            if (m_drop_item_delay_tick <= 0f)
            {
                m_drop_item_delay_tick = -1f;
                DropAwardItem();
            }
        }
    }

    public void PlayCenterAni()
    {
        m_drop_item_delay_tick = m_drop_item_delay_time;
    }
}
