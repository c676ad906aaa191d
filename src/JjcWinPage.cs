/*
 * Fills the win result page from a JjcResultInfo. SetInfo shows the first hero of each side,
 * writes and lines up the score, arrow and change, plays the start animations and locks every
 * button collider for m_over_time seconds. Update then unlocks them and sets m_over_tick to -1,
 * which OkB requires before returning to the lobby.
 */
using UnityEngine;
using GameCore;

public class JjcWinPage : View
{
    public const float mc_exp_lenght = 228;
    private const int Max = 4;
    public UIAnimController[] BeginAniList;
    public GameObject m_button_root;
    public UILabel m_score_label;
    public UILabel m_change_label;
    public JjcHero m_left_hero;
    public JjcHero m_right_hero;
    public UISprite m_arrow_sprite;

    public float m_over_time = 2.3f;
    /// <summary>
    /// -2 until SetInfo runs, then the seconds left while locked, then -1 after unlock; OkB
    /// compares against -1 exactly.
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

    public override void RefreshView()
    {
    }

    public void SetInfo(JjcResultInfo _info)
    {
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
        // The arrow sits 20 past the score label's width; with the score at x 0 and 40 wide, the
        // arrow lands at x 60.
        m_arrow_sprite.transform.localPosition = m_score_label.transform.localPosition + new Vector3(m_score_label.width + 20, 0, 0);
        m_change_label.transform.localPosition = m_arrow_sprite.transform.localPosition + new Vector3(m_arrow_sprite.width - 5, 0, 0);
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
