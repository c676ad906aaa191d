/*
 * Scoreboard for a team battle. It shows the two team scores, which side is ours, a state icon and
 * a progress fill. SetInfo zeroes everything. UpdateRes is called with the full current values and
 * rewrites the labels each time, but changes a sprite only when its cached state differs.
 */
using UnityEngine;
using System.Collections.Generic;

public class FightZcUI : MonoBehaviour
{

    public UILabel m_left_num_label;
    public UILabel m_right_num_label;
    public GameObject chatBtn;
    public UILabel m_left_team_name;
    public UILabel m_right_team_name;
    public Color m_red_color;
    public Color m_blue_color;
    public UISprite m_state_sprite;
    public UISprite m_pross_sprite;


    /// <summary>
    /// Caches of the last values applied to the sprites. They let UpdateRes skip work and are reset
    /// by SetInfo.
    /// </summary>
    private int m_state;
    private int m_go_state;
    private int m_pross;

    void Start()
    {
    }

    void Update()
    {
    }

    public void SetInfo(List<ClientSprite> _list)
    {
        m_left_num_label.text = "0";
        m_right_num_label.text = "0";

		// When MyTeam is true our team is labelled on the left, otherwise the labels swap sides.
		if(Single<FightState>.Instance.MyTeam)
		{
			m_left_team_name.text = StaticDataMgr.GetStr("WoFang");
        	m_right_team_name.text = StaticDataMgr.GetStr("DiFang");
		}
		else
		{
			 m_left_team_name.text = StaticDataMgr.GetStr("DiFang");
        	 m_right_team_name.text = StaticDataMgr.GetStr("WoFang");
		}



        // Resetting the caches to 0 matches the defaults written just below: state icon zt01 and
        // an empty fill.
        m_state = 0;
        m_pross = 0;
        m_go_state = 0;
        m_state_sprite.spriteName = "zt01";
        m_pross_sprite.fillAmount = 0;
    }

    public void UpdateRes(int _lres, int _rres, int _state, int _go_state, int _pross)
    {
        m_left_num_label.text = _lres.ToString();
        m_right_num_label.text = _rres.ToString();

        // The cache is updated before the switch. An unknown state such as 5 keeps the previous
        // icon, and a later repeat of 5 is skipped.
        if (m_state != _state)
        {
            m_state = _state;
            switch (m_state)
            {
                case 0:
                    {
                        m_state_sprite.spriteName = "zt01";
                        break;
                    }
                case 1:
                    {
                        m_state_sprite.spriteName = "zt02";
                        break;
                    }
                case 2:
                    {
                        m_state_sprite.spriteName = "zt03";
                        break;
                    }
                default:
                    break;
            }
        }
        // Since SetInfo leaves m_go_state at 0, a first _go_state of 0 is seen as no change. The
        // progress sprite then keeps its current enabled flag.
        if (m_go_state != _go_state)
        {
            m_go_state = _go_state;

            switch (m_go_state)
            {
                case 0:
                    {
                        m_pross_sprite.enabled = false;
                        break;
                    }
                case 1:
                    {
                        m_pross_sprite.enabled = true;
                        m_pross_sprite.spriteName = "loding01";
                        break;
                    }
                case 2:
                    {
                        m_pross_sprite.enabled = true;
                        m_pross_sprite.spriteName = "loding02";
                        break;
                    }
                default:
                    break;
            }
        }
        if(m_pross != _pross)
        {
            m_pross = _pross;
            // _pross is a percentage. For example, 45 gives a fillAmount of 0.45.
            m_pross_sprite.fillAmount = m_pross * 0.01f; 
        }
    }
}
