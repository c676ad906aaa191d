/*
 * Fills a hero panel and animates its rank. The rank before the change is shown first; after the
 * first win or lose animation, the final rank appears and a second animation plays.
 */
using UnityEngine;

public class ZsdHero : MonoBehaviour {

    ZsdJieSuanPlayer m_info;

    public UILabel name_label;
    public UILabel level_label;
    public UILabel win_label;
    public UILabel lose_label;
    public UISprite head_sprite;
    public UILabel paiming_label;
    public UIAnimController m_win_ani1;
    public UIAnimController m_win_ani2;
    public UIAnimController m_lose_ani1;
    public UIAnimController m_lose_ani2;
    public UISprite frame_sprite;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetInfo(ZsdJieSuanPlayer _info)
    {
        m_info = _info;
        name_label.text = _info.name;
        level_label.text = _info.lv.ToString();
        head_sprite.spriteName = "zhiye0"+_info.zhiye;
        // The rank before the match is paiming minus change; with paiming 5 and change -2, the
        // label first shows 7.
        paiming_label.text = (_info.paiming - _info.change).ToString();

        if (_info.win)
        {
            win_label.enabled = true;
            lose_label.enabled = false;
            m_win_ani1.Play(Ani1Finish, 1.5f);
        }
        else
        {
            win_label.enabled = false;
            lose_label.enabled = true;
            m_lose_ani1.Play(Ani1Finish, 1.5f);
        }
        if (frame_sprite != null)
        {
            frame_sprite.spriteName = StaticDatar.G.m_HeadFrame_dic[_info.head_frame].icon;
        }
    }

    void Ani1Finish()
    {
        paiming_label.text = (m_info.paiming).ToString();
        // A negative change, or no change on a win, plays the second win animation; all other
        // cases play the second lose animation. In the 5 and -2 example, the label ends on 5 with
        // the win animation.
        if (m_info.change < 0 || (m_info.change == 0 && m_info.win))
        {
            m_win_ani2.Play();
        }
        else
        {
            m_lose_ani2.Play();
        }
    }
}
