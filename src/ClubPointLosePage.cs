/*
 * Shows a club point match result with two hero panels and the score and its change, then runs a
 * timed sequence that drops the reward items and finally unlocks the buttons. SetInfo fills the
 * panels, disables every button collider, starts the opening animations and arms a countdown.
 * Update runs that countdown into PlayCenterAni, which arms a second countdown that ends in
 * DropAwardItem. DropAwardItem staggers the item animations and hands ButtonFinish to ButtonAni,
 * and ButtonFinish turns the colliders back on. m_over_tick doubles as the phase flag that OkB
 * checks before calling FightCenter's Lobby.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;

/// <summary>
/// Fills one side's panel from an ArenaOverLineInfo; the win flag alone decides which of the win
/// and lose labels is visible.
/// </summary>
public class ClubPointHero : MonoBehaviour
{

    public UILabel name_label;
    public UILabel level_label;
    public UILabel win_label;
    public UILabel lose_label;
    public UISprite head_sprite;
    public UILabel server_label;
    public UISprite frame_sprite;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetInfo(ArenaOverLineInfo _info)
    {
        name_label.text = _info.name;
        server_label.text = "(" + _info.info + ")";
        level_label.text = _info.level.ToString();
        // The sprite name is the prefix with the raw number appended, so zhiye 3 gives zhiye03 and
        // zhiye 12 gives zhiye012.
        head_sprite.spriteName = "zhiye0" + _info.zhiye;
        if (_info.win)
        {
            win_label.enabled = true;
            lose_label.enabled = false;
        }
        else
        {
            win_label.enabled = false;
            lose_label.enabled = true;
        }
        // The frame is optional on this panel; when it is present, its sprite becomes the icon of
        // the head frame entry found by head_frame.
        if (frame_sprite != null)
        {
            frame_sprite.spriteName = this.frame_sprite.spriteName = StaticDatar.G.m_HeadFrame_dic[_info.head_frame].icon;
        }
    }
}



public class ClubPointLosePage : View
{
    public UIAnimController[] BeginAniList;
    public int cur_value;
    public int add_value;

    public GameObject m_button_root;

    public UILabel m_score_label;
    public UILabel m_change_label;

    public ClubPointHero m_left_hero;
    public ClubPointHero m_right_hero;

    ClubPointResultInfo m_info;
    public UISprite m_arrow_sprite;

    public float m_over_time = 1f;
    /// <summary>
    /// Phase flag and timer: it is -2 before SetInfo, counts down from m_over_time after it, and is
    /// -1 once the countdown ends. OkB acts only at -1.
    /// </summary>
    float m_over_tick = -2f;

    const int mc_max = 4;
    public GameObject AwardItemPref;
    public UIAnimController ButtonAni;
    List<ResultAwardItem> m_item_views = new List<ResultAwardItem>();
    public float m_drop_item_indev_time = 0.5f;
    public float m_drop_item_fade_time = 0.25f;
    public float m_drop_item_delay_time =0.5f;

    /// <summary>
    /// Delay before the award items drop; a negative value means idle. PlayCenterAni arms it, and
    /// Update calls DropAwardItem once it reaches zero.
    /// </summary>
    float m_drop_item_delay_tick = -1f;

    public const float mc_exp_lenght = 228;
    // Use this for initialization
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

    public override void RefreshView()
    {

    }

    public void SetInfo(ClubPointResultInfo _info)
    {
        m_info = _info;
        // Only the first entry of each hero list is shown, so both lists need at least one entry.
        m_left_hero.SetInfo(_info.left_hero_list[0]);
        m_right_hero.SetInfo(_info.right_hero_list[0]);
        // The buttons stay unclickable until ButtonFinish re-enables these colliders after the
        // award animation.
        var buts = m_button_root.GetComponentsInChildren<UIButton>();
        foreach (UIButton but in buts)
        {
            but.GetComponent<BoxCollider>().enabled = false;
        }
        for (int i = 0; i < BeginAniList.Length; i++)
        {
            BeginAniList[i].Play(null);
        }

        m_score_label.text = _info.score.ToString();
        m_change_label.text = _info.change.ToString();

        // The arrow goes at the score label's position plus its width plus 20, and the change
        // label goes at the arrow's position plus its width minus 5. A score at x 0 that is 60
        // wide, with a 30-wide arrow, puts the arrow at 80 and the change at 105.
        m_arrow_sprite.transform.localPosition = m_score_label.transform.localPosition + new Vector3(m_score_label.width + 20, 0);
        m_change_label.transform.localPosition = m_arrow_sprite.transform.localPosition + new Vector3(m_arrow_sprite.width-5, 0);
        // Starts the countdown that Update turns into PlayCenterAni.
        m_over_tick = m_over_time;
    }

    public void DropAwardItem()
    {
        // Existing item views are reused and only the missing ones are instantiated as siblings of
        // the prefab. Item i goes at x = -115 * i, so three items sit at 0, -115 and -230.
        for (int i = 0; i < m_info.item_list.Count; i++)
        {
            if (m_item_views.Count <= i)
            {
                GameObject go = GameObject.Instantiate(AwardItemPref) as GameObject;
                this.m_item_views.Add(go.GetComponent<ResultAwardItem>());
                go.transform.parent = AwardItemPref.transform.parent;
            }
            
            m_item_views[i].gameObject.transform.localScale = Vector3.one;
            m_item_views[i].gameObject.transform.localPosition = new Vector3(-i * 115, 0, 0);
            m_item_views[i].gameObject.SetActive(true);
        }
        // Kept when there are no items, so ButtonAni still gets a small positive time.
        float last_time =0.01f;

        for (int i = 0; i < m_info.item_list.Count; ++i)
        {
            m_item_views[i].gameObject.SetActive(true);
            m_item_views[i].Play(m_info.item_list[i] as ItemModel, i * m_drop_item_indev_time, m_drop_item_fade_time, m_info.has_box);
            // Each item starts m_drop_item_indev_time after the previous one. With three items and
            // the default values, the starts are 0, 0.5 and 1.0, and last_time becomes 1.25. That
            // value goes to ButtonAni together with ButtonFinish.
            last_time = i * m_drop_item_indev_time + m_drop_item_fade_time;
        }
        ButtonAni.Play(ButtonFinish, last_time);
        if (m_info.item_list != null)
        {
            // Views left over from a longer earlier list are hidden, not destroyed.
            for (int i = m_info.item_list.Count; i < m_item_views.Count; ++i)
            {
                m_item_views[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called through ButtonAni after the items have dropped; it makes the buttons clickable and
    /// sets the phase value that OkB waits for.
    /// </summary>
    void ButtonFinish()
    {
        var buts = m_button_root.GetComponentsInChildren<UIButton>();
        foreach (UIButton but in buts)
        {
            but.GetComponent<BoxCollider>().enabled = true;
        }
        m_over_tick = -1;
    }
    // Update is called once per frame
    void Update()
    {
        // Each timer runs only while it is non-negative and is parked at -1 after firing, so each
        // callback fires once per arming.
        if (m_over_tick >= 0)
        {
            m_over_tick -= Time.deltaTime;
            if (m_over_tick <= 0)
            {
                PlayCenterAni();
                m_over_tick = -1;
            }
        }

        if (m_drop_item_delay_tick >= 0)
        {
            m_drop_item_delay_tick -= Time.deltaTime;
            if (m_drop_item_delay_tick <= 0)
            {
                m_drop_item_delay_tick = -1;
                DropAwardItem();
            }
        }
    }

    public void PlayCenterAni()
    {
        m_drop_item_delay_tick = m_drop_item_delay_time;
        
    }
}
