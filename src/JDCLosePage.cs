/*
 * Defines the result data for the JDC stage and shows the losing result screen from it. SetInfo
 * stores the info and runs Init, which fills the player's name, level, class icon, experience bar,
 * and title colored by the adventure difficulty. Init also disables every button and starts
 * m_over_tick. It lists up to four unlocked systems flagged for guidance, reusing a pool of
 * RiskTiShenUnit entries. Update keeps the experience bar hidden while it is narrower than 15
 * units and re-enables the buttons once the countdown ends.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

/// <summary>
/// Result data handed to SetInfo; exp_pros_record is read as a 0 to 1 fraction of the experience
/// bar, and curCount and maxCount are shown as the round counter.
/// </summary>
public class JDCJieSuanInfo
{
	public bool win;
	public int lv_record;
	public float exp_pros_record;
	public int curCount;
	public int maxCount;
	public string title;
	public int zhiye;
	
	//奖励
	public int gold;
	public int exp;
	public List<object> item_list;
}
public class JDCLosePage : View
{
    public const float mc_exp_lenght = 228f;
    const int mc_max = 4;
    JDCJieSuanInfo m_info;
    public UILabel m_name_label;
    public UILabel m_level_label;
    public UILabel m_add_exp_label;
    public UISprite m_exp_line;
    public UIAnimController[] BeginAniList;
    public GameObject m_button_root;
    public UILabel Title;
    public UILabel m_score_label;
    public UISprite m_head_sprite;
    public UISprite m_frame_sprite;
    public RiskTiShenUnit m_tishen_unit;
    List<RiskTiShenUnit> m_unit_list = new List<RiskTiShenUnit>();

    public float m_over_time = 2.3f;
    /// <summary>
    /// Starts at -2, so OkB, which acts only at -1, stays inactive until Init runs and the
    /// countdown it starts has finished.
    /// </summary>
    float m_over_tick = -2.0f;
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
    public void ReFightB()
    {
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
        // Bars under 15 units wide are hidden, checked every frame as well as in Init.
        if (m_exp_line.width < 15)
            m_exp_line.enabled = false;
        else
            m_exp_line.enabled = true;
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
        m_head_sprite.spriteName = "zhiye0" + m_info.zhiye;
        Title.text = m_info.title;
        Title.gradientTop = Utility.GetQualityColor((Utility.QualityColor)Single<AdventureKinData>.Instance.hard);
        // The bar is a fraction of 228 units: 0.5 gives 114, while 0.05 gives 11 and is hidden.
        m_exp_line.width = (int)(m_info.exp_pros_record * mc_exp_lenght);
        if (m_exp_line.width < 15)
            m_exp_line.enabled = false;
        else
            m_exp_line.enabled = true;
        m_level_label.text = GameInfo.UserInfo.Level.ToString();

        m_over_tick = m_over_time;
        foreach (UIButton button in m_button_root.GetComponentsInChildren<UIButton>())
        {
            button.GetComponent<BoxCollider>().enabled = false;
        }
        // Shows the account's current experience progress as a truncated whole percent, so 0.376
        // shows 37%.
        m_add_exp_label.text = ((int)(GameInfo.UserInfo.ExpProgress * 100)).ToString() + "%";
        m_name_label.text = GameInfo.UserInfo.Name;
        for (int i = 0; i < BeginAniList.Length; i++)
        {
            BeginAniList[i].Play();
        }
        List<JDSystemOpen> open_list = new List<JDSystemOpen>();
        for (int i = 0; i < StaticDatar.G.m_SystemOpen_list.Count; i++)
        {
            JDSystemOpen open = StaticDatar.G.m_SystemOpen_list[i];
            // Only entries marked will_guide == 1 whose UI page passes IsPageCheckIn are listed,
            // in table order.
            if (open.will_guide == 1)
            {
                if (Single<UIHandler>.Instance.IsPageCheckIn(open.uiName))
                {
                    open_list.Add(open);
                }
            }
        }

        for (int i = 0; i < open_list.Count; i++)
        {
            // At most mc_max (4) entries are shown; later ones are skipped.
            if (i >= mc_max)
                break;
            if (m_unit_list.Count <= i)
            {
                // The first slot reuses the template unit; later slots clone it under the same
                // parent and scale.
                if (m_unit_list.Count == 0)
                {
                    m_unit_list.Add(m_tishen_unit);
                }
                else
                {
                    GameObject unit_go = GameObject.Instantiate(m_tishen_unit.gameObject) as GameObject;
                    unit_go.transform.parent = m_tishen_unit.transform.parent;
                    unit_go.transform.localScale = m_tishen_unit.transform.localScale;
                    m_unit_list.Add(unit_go.GetComponent<RiskTiShenUnit>());
                }
                // Placement and SetInfo happen here only when the slot is newly added. With at
                // most four entries, i / mc_max is 0, so entries sit in one row at x = 0, 105, 210
                // and 315.
                m_unit_list[i].transform.localPosition = new Vector3((i % mc_max) * 105, -(i / mc_max) * 105, 0f);

                m_unit_list[i].SetInfo(open_list[i].icon, open_list[i].name);
                m_unit_list[i].gameObject.SetActive(true);
            }
        }
        // Hides pooled units past the number of listed entries.
        for (int i = open_list.Count; i < m_unit_list.Count; i++)
        {
            m_unit_list[i].gameObject.SetActive(false);
        }

        m_score_label.text = Localization.Get("theround", Utility.YellowColor(""+m_info.curCount+"/"+m_info.maxCount));

        if (m_frame_sprite != null)
        {
            // The frame comes from the head-frame table keyed by the first skin entry, so skin
            // must be non-empty and that key must exist in the table.
            m_frame_sprite.spriteName = StaticDatar.G.m_HeadFrame_dic[GameInfo.UserInfo.skin[0]].icon;
        }
    }
}
