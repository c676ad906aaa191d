/*
 * Drives a PvE win page and its parts. SinPveWinPage.SetInfo stores a SinPveResultInfo, and Init
 * resets the labels, the exp bar and the star slots and locks the buttons. RisultStarAni then
 * reveals stars on timers, or just waits when there are none, and calls PlayCenterAni. That starts
 * three countdowns in the page's Update: a gold and exp count-up, an exp bar fill that steps
 * through every level gained, and DropAwardItem, which lays out pooled ResultAwardItem objects
 * with staggered delays. ButtonAni's finish callback unlocks the buttons and runs the guide
 * checks; every timer uses -1 as idle.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;
using System;

/// <summary>
/// One award slot: a lazily created ItemView, a box whose look depends on the fight type and the
/// item quality, and two animations, one with the box and one without.
/// </summary>
public class ResultAwardItem : MonoBehaviour
{
    public UIAnimController m_ani;
    public UIAnimController m_simp_ani;
    public GameObject m_item_root;
    public UiAwardBaoXiang m_bao_xiang;
    public GameObject m_fx;

    ItemView m_iv;

    float m_fade_in_tick = -1;
    float m_fade_time = 0.25f;

    // Use this for initialization
    void Start()
    {
         
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    /// <summary>
    /// Hides the box, item root and fx; the page calls this on every pooled slot in Init before a
    /// new result is shown.
    /// </summary>
    public void Clear()
    {
        m_bao_xiang.gameObject.SetActive(false);
        m_item_root.SetActive(false);
        m_fx.SetActive(false);
    }

    public void Play(object _data, float _delay, float _fade_time,bool _show_box = false)
    {
        // A delay of exactly 0 is raised to 0.01 seconds before it reaches the animation.
        if (_delay == 0)
        {
            _delay = 0.01f;
        }
        // The ItemView is built once, on the first Play, and reused afterwards; it is drawn at
        // depth 5 with operation turned off.
        if (m_iv == null)
        {
            GameObject item = Single<UIHandler>.Instance.GetUnitInstance("ItemUnitWithoutOp");
            item.transform.parent = m_item_root.transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            m_iv = item.GetComponent<ItemView>();
            m_iv.SetDepth(5);
            m_iv.CanOperate = false;
        }
        // A _data that is not an ItemModel gives null here; outside TREASURE_CAVE, the Quality
        // read below then throws.
        ItemModel data = _data as ItemModel;
        m_iv.Initialize(data);
        int bao_xiang_index = 0;

        // Box index: TREASURE_CAVE fights always use 3. Otherwise quality 2 gives 1, qualities 3
        // to 5 give 2, and anything else gives 0, including 0, 1 and values above 5. A quality 4
        // item outside the cave gets box 2.
        if (Single<FightState>.Instance.currentFightType == FightType.TREASURE_CAVE)
        {
            bao_xiang_index = 3;
        }
        else
        {
            switch (data.Quality)
            {
            case 0:
            case 1:
            default:
                bao_xiang_index = 0;
                break;
            case 2:
                bao_xiang_index = 1;
                break;
            case 3:
            case 4:
            case 5:
                bao_xiang_index = 2;
                break;
            }
        }

        //fade
        m_fade_time = _fade_time;
        m_fade_in_tick = m_fade_time + _delay;
        m_item_root.SetActive(false);

        // With a box, the chosen variant is shown, fx is hidden and m_ani plays after the delay.
        // Without one, only m_simp_ani plays, and the box keeps whatever state Clear or an earlier
        // call left.
        if (_show_box)
        {
            m_bao_xiang.SetInfo(bao_xiang_index);
            m_bao_xiang.gameObject.SetActive(true);
            m_fx.SetActive(false);
            m_ani.Play(null, _delay);
        }
        else
        {
            m_simp_ani.Play(null, _delay);
        }
    }
}

/// <summary>
/// One star slot, used both as a front star and as a back slot that shows a time.
/// </summary>
public class ResultStar : MonoBehaviour
{
    public UISprite m_star;
    public UIAnimController m_ani;
    public UILabel m_tg_label;
    public UILabel m_time_label;
    public GameObject m_fx_root;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Non-empty text shows m_time_label with that text and hides m_tg_label; null or empty text
    /// hides the time label and shows m_tg_label instead.
    /// </summary>
    public void SetInfo(string _text)
    {
        if (!string.IsNullOrEmpty(_text))
        {
            m_time_label.text = _text;
            m_time_label.enabled = true;
            m_tg_label.enabled = false;
        }
        else
        {
            m_time_label.enabled = false;
            m_tg_label.enabled = true;
        }
    }

    /// <summary>
    /// Hides the star sprite and fx so the slot starts empty before Play reveals it.
    /// </summary>
    public void FrontInit()
    {
        m_star.enabled = false;
        m_fx_root.SetActive(false);
    }

    /// <summary>
    /// The sprite is resized to its source size before the animation; _action, which may be null,
    /// is handed to the animation controller.
    /// </summary>
    public void Play(Action _action)
    {
        m_star.MakePixelPerfect();
        m_ani.Play(_action);
    }
}

/// <summary>
/// Shows one entry's icon from the COMMON1 atlas together with its name.
/// </summary>
public class RiskTiShenUnit : MonoBehaviour
{
    public UILabel m_name_label;
    public UISprite m_front_sprite;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetInfo(string _icon,string _label)
    {
        AtlasBank.Instance.SetSprite(m_front_sprite, _icon,AtlasBank.ATALSTYPE.COMMON1);
        m_name_label.text = _label;
    }
}

/// <summary>
/// Reveals stars one by one on timers and calls the page's PlayCenterAni once the last earned star
/// has played, or after a plain wait when Dummy is used.
/// </summary>
public class RisultStarAni : MonoBehaviour
{
    public SinPveWinPage m_jiesuan_page;
    public float m_star1_delay_time = 0;
    public float m_star2_delay_time = 0;
    public float m_star3_delay_time = 0;

    float m_over_time = 0;

    float m_star1_delay = 0;
    float m_star2_delay = 0;
    float m_star3_delay = 0;

    int m_star = 0;

    /// <summary>
    /// Wait used by Dummy; a negative value means idle.
    /// </summary>
    float m_dummy_tick = -1;
    // Use this for initialization
    void Start()
    {

    }

    public void Dummy()
    {
        // Used for results without stars: PlayCenterAni fires after the same wait as the third
        // star, or on the next Update if that wait is 0.
        m_dummy_tick = m_star3_delay_time;
    }

    /// <summary>
    /// Star 1's timer is always armed; star 2's only for _star above 1 and star 3's only above 2,
    /// so stars 2 and 3 play only when earned. With _star 2, star 1 plays with no callback and star
    /// 2 plays with AniFinish.
    /// </summary>
    public void Begin(int _star)
    {
        m_star = _star;

        m_star1_delay = m_star1_delay_time;
        if (m_star > 1)
        {
            m_star2_delay = m_star2_delay_time;
        }
        if (m_star > 2)
        {
            m_star3_delay = m_star3_delay_time;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_dummy_tick >= 0)
        {
            m_dummy_tick -= Time.deltaTime;
            if (m_dummy_tick <= 0)
            {
                m_dummy_tick = -1;
                m_jiesuan_page.PlayCenterAni();
            }
        }
        if (m_star1_delay >= 0)
        {
            m_star1_delay -= Time.deltaTime;
            if (m_star1_delay <= 0)
            {
                m_star1_delay = -1;
                // Only the star equal to the earned count gets AniFinish; with _star 0 or above 3
                // none does, so PlayCenterAni is not reached this way. Star n uses slot n - 1 of
                // m_result_star_list, so the list needs as many slots as the earned count.
                if (m_star == 1)
                {
                    m_jiesuan_page.m_result_star_list[0].Play(AniFinish);
                }
                else
                {
                    m_jiesuan_page.m_result_star_list[0].Play(null);
                }
            }
        }
        // This timer and star 3's start only from a value above 0, unlike star 1's, so a star
        // delay time of 0 leaves that star unplayed.
        if(m_star2_delay > 0)
        {
            m_star2_delay -=Time.deltaTime;
            if(m_star2_delay <= 0)
            {
                m_star2_delay = -1;
                if (m_star == 2)
                {
                    m_jiesuan_page.m_result_star_list[1].Play(AniFinish);
                }
                else
                {
                    m_jiesuan_page.m_result_star_list[1].Play(null);
                }
            }
        }
        if (m_star3_delay > 0)
        {
            m_star3_delay -= Time.deltaTime;
            if (m_star3_delay <= 0)
            {
                m_star3_delay = -1;
                if (m_star == 3)
                {
                    m_jiesuan_page.m_result_star_list[2].Play(AniFinish);
                }
                else
                {
                    m_jiesuan_page.m_result_star_list[2].Play(null);
                }
            }
        }
    }

    void AniFinish()
    {
        m_jiesuan_page.PlayCenterAni();
    }
}

/// <summary>
/// Data handed to SinPveWinPage.SetInfo. exp_pros_record is the bar fraction before the fight, read
/// as 0 to 1 because it is multiplied by the bar length and by 100; lv_record is the level before
/// the fight. time_list holds star times in seconds, read in reverse slot order; item_list holds
/// ItemModel objects and is used only when has_box is false.
/// </summary>
public class SinPveResultInfo
{
    public bool win = false;
    public int lv_record = 0;
    public float exp_pros_record = 0;
    public int star = 0;
    public bool has_star = true;
    public bool HasME = true;
    public int gold = 0;
    public int exp = 0;
    public string stage_name;
    public List<int> time_list;
    public List<object> item_list;
    public bool has_box = false;
}

public class SinPveWinPage : View
{
    /// <summary>
    /// Full pixel width of the exp bar; a fraction is multiplied by this and capped at it, so 0.5
    /// gives 114.
    /// </summary>
    public const float mc_exp_lenght = 228;

    public RisultStarAni m_star_ani; 

    SinPveResultInfo m_info;

    public UISprite m_head_sprite;
    public UISprite m_frame_sprite;
    public UILabel m_name_label;
    public UILabel m_level_label;
    public UILabel m_add_exp_label;
    public UILabel m_money_label;
    public UILabel m_exp_label;
    public GameObject m_item_root;
    public UILabel m_title_label;
    public UILabel m_time_label;
    public UISprite m_exp_line;

    int m_begin_level;
    int m_target_level;
    /// <summary>
    /// Fraction the current bar segment fills to: 1.3 for every level before the final one, so the
    /// bar hits the 228 cap before that segment ends, and the player's ExpProgress for the final
    /// level.
    /// </summary>
    float m_target_exp_pro;
    float m_begin_exp_pro;

    public float m_drop_item_delay_time;
    public float m_exp_delay_time;
    public ResultStar[] m_result_star_list;
    public ResultStar[] m_result_star_back_list;
    public UIAnimController[] BeginAniList;
    public UIAnimController[] CenterAniList;
    public UIAnimController ButtonAni;
    public UIAnimController StarAni;
    public UIAnimController LevelUpAni;
    public GameObject AwardItemPref;
    public GameObject m_button_root;
    public Transform HasStarRoot;
    public Transform NoStarRoot;
    public GameObject HeroLine;
    public GameObject StarTipRoot;
    public GameObject MEroot;

    GameCore.View FBButtonsUnit;
    public GameObject FBButtonsRoot;
   

    /// <summary>
    /// Seconds left in the current exp segment; -1 when idle.
    /// </summary>
    float m_exp_tick = -1.0f;

    public float m_drop_item_fade_time = 0.25f;
    public float m_drop_item_indev_time = 0.5f;

    float m_drop_item_delay_tick = -1;

    public float m_exp_time = 1;
    /// <summary>
    /// Time per segment, set in Init as m_exp_time split across the levels gained plus one.
    /// </summary>
    float m_current_exp_time = 1;
    float m_exp_delay_tick = -1;

    /// <summary>
    /// Pool of award slots cloned from AwardItemPref; it only grows, and surplus slots are hidden.
    /// </summary>
    List<ResultAwardItem> m_item_views = new List<ResultAwardItem>();

    float m_exp_coin_fade_tick = -1;
    public float m_exp_coin_fade_time = 1;

    float m_exp_coin_delay_tick = -1;
    public float m_exp_coin_delay_time = 1;

    public float m_over_time = 5.3f;
    /// <summary>
    /// -2 while the page is animating and -1 once ButtonFinish has unlocked the buttons;
    /// RefreshView acts only on -1.
    /// </summary>
    float m_over_tick = -2.0f;

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Nothing here checks m_over_tick; clicks are held off only by the colliders Init disables.
    /// STORY stages with lots above 0 open FightExternPage. Otherwise, STORY stages with pieces on
    /// a first challenge open EmilHeartPage with the pieces count appended after '&amp;'.
    /// Everything else returns to the lobby.
    /// </summary>
    public void OkB()
    {
        // Because of &&, the stage lookup runs only for STORY fights, and LastFightStageID must
        // then be a key of m_stage_dic.
        if (Single<FightState>.Instance.currentFightType == FightType.STORY
            && StaticDatar.G.m_stage_dic[Single<RiskState>.Instance.LastFightStageID].lots > 0)
        {
            Single<UIHandler>.Instance.ShowDirectionalPage("FightExternPage", null);

        }
        else if (Single<FightState>.Instance.currentFightType == FightType.STORY && StaticDatar.G.m_stage_dic[Single<RiskState>.Instance.LastFightStageID].pieces > 0 && Single<RiskState>.Instance.isFirstChallenge)
        {
            Single<UIHandler>.Instance.ShowDirectionalPage("EmilHeartPage&" + StaticDatar.G.m_stage_dic[Single<RiskState>.Instance.LastFightStageID].pieces, null);
        }
        else
        {
            FightCenter.GetSingle().Lobby(true);
        }
    }

    public override void RefreshView()
    {
        // Acts only after ButtonFinish. A cached level-up takes priority; otherwise the new-open
        // check runs on a first challenge, and AfterRefreshView follows.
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
                AfterRefreshView();
            }
        }
    }

    public void SetInfo(SinPveResultInfo _info)
    {
        m_info = _info;
        Init();
    }

    // Update is called once per frame
    void Update()
    {
        // When a delay expires it arms its follow-on timer, and the later block in this same frame
        // already counts that timer down.
        if (m_exp_coin_delay_tick >= 0)
        {
            m_exp_coin_delay_tick -= Time.deltaTime;
            if (m_exp_coin_delay_tick <= 0)
            {
                m_exp_coin_delay_tick = -1;
                m_exp_coin_fade_tick = m_exp_coin_fade_time;
            }
        }
        if (m_exp_delay_tick >= 0)
        {
            m_exp_delay_tick -= Time.deltaTime;
            if (m_exp_delay_tick <= 0)
            {
                m_exp_delay_tick = -1;
                m_exp_tick = m_current_exp_time;
                SoundMgr.GetSingle().play_se("ui_progressbar");
            }
        }

        if (m_exp_coin_fade_tick >= 0)
        {
            m_exp_coin_fade_tick -= Time.deltaTime;
            if (m_exp_coin_fade_tick <= 0)
            {
                m_exp_coin_fade_tick = -1;
                m_money_label.text = m_info.gold.ToString();
                m_exp_label.text = m_info.exp.ToString();
            }
            else
            {
                // percent runs from 0 to 1 as the fade elapses; with a fade time of 1 and 0.25
                // left, percent is 0.75 and 200 gold reads 150. The last frame writes the exact
                // totals.
                float percent = 1 - m_exp_coin_fade_tick / m_exp_coin_fade_time;
                m_money_label.text = ((int)Mathf.Lerp(0, m_info.gold, percent)).ToString();
                m_exp_label.text = ((int)Mathf.Lerp(0, m_info.exp, percent)).ToString();
            }
        }

        if (m_exp_tick >= 0)
        {
            m_exp_tick -= Time.deltaTime;
            if (m_exp_tick <= 0)
            {
                // When a segment ends with a level gap remaining, the shown level goes up, the bar
                // restarts from 0 and the next target is picked; otherwise the bar is set to its
                // final width and the timer stops. Example: levels 5 to 7 with m_exp_time 1 give
                // three segments of 1/3 s each: the rest of level 5, all of level 6, then level 7
                // up to ExpProgress.
                if (m_begin_level != m_target_level)
                {
                    m_begin_level++;
                    if (m_begin_level == m_target_level)
                    {
                        m_target_exp_pro = GameInfo.UserInfo.ExpProgress;
                    }
                    else
                    {
                        m_target_exp_pro = 1.3f;
                    }
                    SoundMgr.GetSingle().play_se("ui_barfull");
                    LevelUpAni.Play();
                    m_begin_exp_pro = 0;
                    m_exp_tick = m_current_exp_time;
                }
                else
                {
                    m_exp_tick = -1;
                    m_exp_line.width = (int)Mathf.Min(m_target_exp_pro * mc_exp_lenght, mc_exp_lenght);
                }
                m_level_label.text = m_begin_level.ToString();
                m_add_exp_label.text = (int)(m_target_exp_pro * 100) + "%";
            }
            else
            {
                // The bar and the label follow the elapsed share of the segment; the label is
                // capped at 100% while the target is 1.3.
                float exp_pro = Mathf.Lerp(m_begin_exp_pro, m_target_exp_pro, 1 - m_exp_tick / m_current_exp_time);
                m_exp_line.width = m_exp_line.width = (int)Mathf.Min(exp_pro * mc_exp_lenght, mc_exp_lenght);
                m_add_exp_label.text = Mathf.Min(100, (int)(exp_pro * 100)) + "%";
            }

            // Bars under 15 wide are hidden rather than drawn.
            if (m_exp_line.width < 15)
            {
                m_exp_line.enabled = false;
            }
            else
            {
                m_exp_line.enabled = true;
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

    public void Init()
    {
        m_title_label.text = m_info.stage_name;
        
        // UsedTime is cast to int before the split, so a UsedTime of 125 gives minute 2 and second
        // 5.
        int minute = (int)Single<FightState>.Instance.UsedTime / 60;
        int second = (int)Single<FightState>.Instance.UsedTime % 60;
        m_time_label.text = Utility.num_to_str2(minute) + ":" + Utility.num_to_str2(second);


        HeroLine.transform.localPosition = new Vector3(-166, 65, 0);

        m_name_label.text = GameInfo.UserInfo.Name;
        m_money_label.text = "0";
        m_exp_label.text = "0";
        m_head_sprite.spriteName = BasicHelper.OccSpriteName(GameInfo.UserInfo);
        if (m_frame_sprite != null)
        {
            // The frame is looked up by the player's first skin entry and is set only when a frame
            // sprite is assigned.
            m_frame_sprite.spriteName = StaticDatar.G.m_HeadFrame_dic[GameInfo.UserInfo.skin[0]].icon;
        }

        m_exp_line.width = (int)(m_info.exp_pros_record * mc_exp_lenght);

		if (m_exp_line.width < 15)
        {
            m_exp_line.enabled = false;
        }
        else
        {
            m_exp_line.enabled = true;
        }

        for (int i = 0; i < m_item_views.Count; i++)
        {
            m_item_views[i].Clear();
        }

        m_begin_level = m_info.lv_record;
        m_target_level = GameInfo.UserInfo.Level;
        // There is one more segment than levels gained: staying at the same level gives one
        // segment of m_exp_time, and gaining two levels gives three segments of a third each.
        m_current_exp_time = m_exp_time / (m_target_level - m_begin_level + 1);

        m_level_label.text = m_begin_level.ToString();

        foreach (UIButton btn in m_button_root.GetComponentsInChildren<UIButton>())
        {
            btn.GetComponent<BoxCollider>().enabled = false;
        }
        m_begin_exp_pro = m_info.exp_pros_record;

        // While levels remain, the first segment aims past full at 1.3; otherwise it ends at the
        // current progress.
        if (m_begin_level != m_target_level)
        {
            m_target_exp_pro = 1.3f;
        }
        else
        {
            m_target_exp_pro = GameInfo.UserInfo.ExpProgress;
        }

        m_add_exp_label.text = (int)(m_info.exp_pros_record * 100) + "%";
        
        for (int i = 0; i < BeginAniList.Length; i++)
        {
            BeginAniList[i].Play();
        }

        if (m_info.has_star)
        {
            HeroLine.transform.parent = this.HasStarRoot;
            StarTipRoot.SetActive(true);
            for (int i = 0; i < m_result_star_list.Length; i++)
            {
                // Empty slots after the first are filled by cloning slot 0's front and back stars
                // into the same parents, placed 71 apart leftward, so slot 2 sits at x -142. The
                // arrays must already have their length, since only null entries are filled.
                if (i > 0 && m_result_star_list[i] == null)
                {
                    GameObject star = (GameObject)GameObject.Instantiate(m_result_star_list[0].gameObject);
                    star.transform.parent = m_result_star_list[0].transform.parent;
                    star.transform.localScale = m_result_star_list[0].transform.localScale;
                    star.transform.localPosition = new Vector3(-i * 71, 0, 0);
                    
                    m_result_star_list[i] = star.GetComponent<ResultStar>();

                    star = (GameObject)GameObject.Instantiate(m_result_star_back_list[0].gameObject);
                    star.transform.parent = m_result_star_back_list[0].transform.parent;
                    star.transform.localScale = m_result_star_back_list[0].transform.localScale;
                    star.transform.localPosition = new Vector3(-i * 71, 0, 0);
                  
                    m_result_star_back_list[i] = star.GetComponent<ResultStar>();

 
                }
                // time_list is read from the end: with three slots, slot 0 reads entry 2 and slot
                // 2 reads entry 0, so the list needs at least as many entries as there are back
                // slots. 90 seconds gives minute 1 and second 30.
                int star_minute = m_info.time_list[m_result_star_back_list.Length - i - 1] / 60;
                int star_second = m_info.time_list[m_result_star_back_list.Length - i - 1] % 60;
                string s = Utility.num_to_str2(star_minute) + ":" + Utility.num_to_str2(star_second);

                // Slot 0's back shows m_tg_label rather than a time.
                if (i == 0)
                {
                    m_result_star_back_list[i].SetInfo(null);
                }
                else
                {
                    m_result_star_back_list[i].SetInfo(s);
                }
                m_result_star_list[i].FrontInit();
            }

            StarAni.Play();
            m_star_ani.Begin(m_info.star);
        }
        else
        {
            StarTipRoot.SetActive(false);

            HeroLine.transform.parent = this.NoStarRoot;
            m_star_ani.Dummy();
        }

        MEroot.SetActive(m_info.HasME);
 
        m_over_tick = -2;
    }

    /// <summary>
    /// With has_box, the FightState list is shown as boxes; otherwise m_info.item_list is shown
    /// without boxes. Slot i sits at x -115*i and plays after i times m_drop_item_indev_time, and
    /// box_ani_delay ends as the last slot's delay plus the fade time. Three items with 0.5 and
    /// 0.25 give delays of 0, 0.5 and 1.0, and ButtonAni after 1.25 s.
    /// </summary>
    public void DropAwardItem()
    {
        if (m_info.has_box)
        {
            // With a null list, nothing here plays ButtonAni, so ButtonFinish is not reached and
            // the buttons stay locked.
            if (Single<FightState>.Instance.GetBaoXiangList != null)
            {
                for (int i = 0; i < Single<FightState>.Instance.GetBaoXiangList.Count; i++)
                {
                    if (m_item_views.Count <= i)
                    {
                        // New slots are clones of AwardItemPref placed under its parent; the
                        // template itself is never added to the pool.
                        GameObject item = (GameObject)GameObject.Instantiate(AwardItemPref);
                        m_item_views.Add(item.GetComponent<ResultAwardItem>());
                        item.transform.parent = AwardItemPref.transform.parent;
                    }

                    m_item_views[i].gameObject.transform.localScale = Vector3.one;

                    m_item_views[i].gameObject.transform.localPosition = new Vector3(-115 * i, 0, 0);
                    m_item_views[i].gameObject.SetActive(true);
                }

                // Stays 0.01 when the list is empty, so ButtonAni still plays almost at once.
                float box_ani_delay = 0.01f;

                for (int i = 0; i < Single<FightState>.Instance.GetBaoXiangList.Count; i++)
                {
                    m_item_views[i].gameObject.SetActive(true);
                    m_item_views[i].Play(Single<FightState>.Instance.GetBaoXiangList[i], (i) * m_drop_item_indev_time, m_drop_item_fade_time, m_info.has_box);
                    box_ani_delay = (i) * m_drop_item_indev_time + m_drop_item_fade_time;
                }
                if (Single<GuideCenter>.Instance.IsInForceGuide && Single<RiskState>.Instance.LastFightStageID == 104 && m_item_views.Count > 0)
                {
                    m_item_views[Single<FightState>.Instance.GetBaoXiangList.Count - 1].gameObject.name = "GoblinBox";
                }
                ButtonAni.Play(ButtonFinish, box_ani_delay);

                for (int i = Single<FightState>.Instance.GetBaoXiangList.Count; i < m_item_views.Count; i++)
                {
                    m_item_views[i].gameObject.SetActive(false);
                }

           }
        }
        else
        {
            Debug.Log("ItemNum:" + m_info.item_list.Count);
            for (int i = 0; i < m_info.item_list.Count; i++)
            {
                if (m_item_views.Count <= i)
                {
                    GameObject item = (GameObject)GameObject.Instantiate(AwardItemPref);
                    m_item_views.Add(item.GetComponent<ResultAwardItem>());
                    item.transform.parent = AwardItemPref.transform.parent;
                }

                m_item_views[i].gameObject.transform.localScale = Vector3.one;

                m_item_views[i].gameObject.transform.localPosition = new Vector3(-115 * i, 0, 0);
                m_item_views[i].gameObject.SetActive(true);
            }

            float box_ani_delay = 0.01f;

            for (int i = 0; i < m_info.item_list.Count; i++)
            {
                m_item_views[i].gameObject.SetActive(true);
                // has_box is false on this path, so each slot plays its simple animation without a
                // box.
                m_item_views[i].Play(m_info.item_list[i] as ItemModel, (i) * m_drop_item_indev_time, m_drop_item_fade_time, m_info.has_box);
                box_ani_delay = (i) * m_drop_item_indev_time + m_drop_item_fade_time;
            }

            ButtonAni.Play(ButtonFinish, box_ani_delay);

            if (m_info.item_list != null)
            {
                for (int i = m_info.item_list.Count; i < m_item_views.Count; i++)
                {
                    m_item_views[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Called from RisultStarAni; arms the drop, count-up and exp delays from the same moment, and
    /// Update counts each one down on its own.
    /// </summary>
    public void PlayCenterAni()
    {
        for (int i = 0; i < CenterAniList.Length; i++)
        {
            CenterAniList[i].Play();
        }
        m_drop_item_delay_tick = m_drop_item_delay_time;
        m_exp_coin_delay_tick = m_exp_coin_delay_time;
        m_exp_delay_tick = m_exp_delay_time;
    }

    /// <summary>
    /// Finish callback of ButtonAni: unlocks the buttons and sets m_over_tick to -1 so RefreshView
    /// starts acting. The guide checks mirror RefreshView, except that this path ends with the
    /// EndAni check point. In the RunMap or BMap debug modes it presses OkB at once.
    /// </summary>
    void ButtonFinish()
    {
        foreach (UIButton btn in m_button_root.GetComponentsInChildren<UIButton>())
        {
            btn.GetComponent<BoxCollider>().enabled = true;
        }
        m_over_tick = -1;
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

        if (DebugConfiger.GetSingle().RunMap() || DebugConfiger.GetSingle().IsBMap())
        {
            OkB();
        }
    }
}
