/*
 * Shows the three-team arena defeat screen: both teams, the score and its change, with the buttons
 * locked until m_over_time has passed. When self_team is false, SetInfo swaps the hero lists so
 * the player's side is on the left, and it marks the left team as the winner only if change is
 * positive. Update counts m_over_tick down, re-enables the button colliders and sets it to -1, the
 * only value at which OkB returns to the lobby. Pressing P fills the labels with random numbers
 * and repeats the label layout.
 */
using System;
using UnityEngine;
using GameCore;

public class Jjc3LosePage : View
{
    public const float mc_exp_lenght = 228f;
    const int mc_max = 4;
    public UIAnimController[] BeginAniList;
    public GameObject m_button_root;
    public UILabel m_score_label;
    public UISprite m_arrow_sprite;
    public UILabel m_change_label;
    public JjcTeam m_left_team;
    public JjcTeam m_right_team;
    public float m_over_time = 2.3f;
    /// <summary>
    /// Starts at -2, so OkB stays inactive until SetInfo has started the countdown and the
    /// countdown has finished.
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
        if (_info.self_team)
        {
            // Exactly one side is flagged: change > 0 flags the left, change <= 0 flags the right,
            // so a zero change counts for the right team.
            m_left_team.SetInfo(_info.left_hero_list, _info.change > 0);
            m_right_team.SetInfo(_info.right_hero_list, _info.change <= 0);
        }
        else
        {//左边部队为挑战者时 右边部队为挑战部队
            m_left_team.SetInfo(_info.right_hero_list, _info.change > 0);
            m_right_team.SetInfo(_info.left_hero_list, _info.change <= 0);
        }

        m_over_tick = m_over_time;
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
        // The arrow and change label follow the score label's width, so a longer score pushes both
        // to the right.
        m_arrow_sprite.transform.localPosition = m_score_label.transform.localPosition + new Vector3(m_score_label.width + 20f, 0f, 0f);
        m_change_label.transform.localPosition = m_arrow_sprite.transform.localPosition + new Vector3(m_arrow_sprite.width - 5f, 0f, 0f);
    }
    void Update()
    {
        // Key P re-rolls the score and change with random values and reapplies the same layout.
        if (Input.GetKeyDown(KeyCode.P))
        {
            m_score_label.text = UnityEngine.Random.Range(1000, 30000).ToString();
            m_change_label.text = UnityEngine.Random.Range(0, 100).ToString();
            m_arrow_sprite.transform.localPosition = m_score_label.transform.localPosition + new Vector3(m_score_label.width + 20f, 0f, 0f);
            m_change_label.transform.localPosition = m_arrow_sprite.transform.localPosition + new Vector3(m_arrow_sprite.width - 5f, 0f, 0f);
        }
        if (m_over_tick >= 0f)
        {
            m_over_tick -= Time.deltaTime;
            // When the countdown ends, the buttons become pressable and the -1 value lets OkB act.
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
}
