/*
 * Fills a result page from a JjcResultInfo and keeps its buttons locked until a delay has run out.
 * SetInfo shows the first hero of each side, writes the score and change, plays the start
 * animations, disables every button collider and sets m_over_tick to m_over_time. Update counts
 * that down, re-enables the colliders and parks the tick at -1, the only value on which OkB
 * returns to the lobby. SetInfo also lays out up to Max RiskTiShenUnit entries built from
 * system-open rows.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;

public class JjcLosePage : View
{
    public const float mc_exp_lenght = 228;
    private const  int Max = 4;

    public UIAnimController[] BeginAniList;
    public GameObject m_button_root;
    public UILabel m_score_label;
    public UILabel m_change_label;
    public JjcHero m_left_hero;
    public JjcHero m_right_hero;

    public RiskTiShenUnit m_tishen_unit;
    public UISprite m_arrow_sprite;

    public float m_over_time = 2.3f;
    /// <summary>
    /// Button lock state: -2 until SetInfo runs, then the seconds left while buttons are locked,
    /// then -1 once Update has unlocked them.
    /// </summary>
    float m_over_tick = -2.0f;

    /// <summary>
    /// Pool of shown units: slot 0 is the scene's m_tishen_unit itself and later slots are clones
    /// of it, kept between SetInfo calls.
    /// </summary>
    List<RiskTiShenUnit> m_unit_list = new List<RiskTiShenUnit>();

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

    public override void RefreshView()
    {
    }

    public void SetInfo(JjcResultInfo _info)
    {
        // Both hero lists must hold at least one entry; only index 0 is shown.
        m_left_hero.SetInfo(_info.left_hero_list[0]);
        m_right_hero.SetInfo(_info.right_hero_list[0]);

        m_over_tick = m_over_time;

        foreach (UIButton btn in m_button_root.GetComponentsInChildren<UIButton>())
        {
            btn.GetComponent<BoxCollider>().enabled = false;
        }

        for (int i = 0; i < BeginAniList.Length; i++)
        {
            BeginAniList[i].Play();
        }
        m_score_label.text = _info.score.ToString();
        m_change_label.text = _info.change.ToString();
        // The arrow goes 20 past the score label's width, and the change label goes 5 short of the
        // arrow's width; e.g. a score label at x 0 with width 60 puts the arrow at 80, and an
        // arrow 30 wide puts the change label at 105.
        m_arrow_sprite.transform.localPosition = m_score_label.transform.localPosition + new Vector3(m_score_label.width + 20, 0, 0);
        m_change_label.transform.localPosition = m_arrow_sprite.transform.localPosition + new Vector3(m_arrow_sprite.width - 5, 0, 0);

        //tishen
        List<JDSystemOpen> list = new List<JDSystemOpen>();
        for (int i = 0; i < StaticDatar.G.m_SystemOpen_list.Count; ++i)
        {
            JDSystemOpen system_data = StaticDatar.G.m_SystemOpen_list[i];
            // A row is kept only when will_guide is 1 and UIHandler's IsPageCheckIn accepts its
            // uiName.
            if (system_data.will_guide == 1 && Single<UIHandler>.Instance.IsPageCheckIn(system_data.uiName))
            {
                list.Add(system_data);
            }
        }
        for (int i = 0; i < list.Count; ++i)
        {
            if (i >= Max)
            {
                break;
            }
            if (m_unit_list.Count <= i)
            {
                if (m_unit_list.Count == 0)
                {
                    m_unit_list.Add(m_tishen_unit);
                }
                else
                {
                    GameObject add = (GameObject)GameObject.Instantiate(m_tishen_unit.gameObject);
                    add.transform.parent = m_tishen_unit.transform.parent;
                    add.transform.localScale = m_tishen_unit.transform.localScale;
                    m_unit_list.Add(add.GetComponent<RiskTiShenUnit>());
                }
            }
            // Units run left to right 105 apart, e.g. i = 2 gives (210, 0, 0); the loop stops at
            // Max, so i / Max stays 0 and all units sit on one row.
            m_unit_list[i].transform.localPosition = new Vector3((i % Max) * 105, -(i / Max) * 105, 0);
            m_unit_list[i].SetInfo(list[i].icon, list[i].name);
            m_unit_list[i].gameObject.SetActive(true);
        }
        // Hides pooled units left over from an earlier call that had more rows.
        for (int i = list.Count; i < m_unit_list.Count; ++i)
        {
            m_unit_list[i].gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_over_tick >= 0)
        {
            m_over_tick -= Time.deltaTime;
            if (m_over_tick <= 0)
            {
                foreach (UIButton btn in m_button_root.GetComponentsInChildren<UIButton>())
                {
                    btn.GetComponent<BoxCollider>().enabled = true;
                }
                m_over_tick = -1;
            }
        }
    }
}
