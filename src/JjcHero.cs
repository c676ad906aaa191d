/*
 * Fills one hero panel from an ArenaOverLineInfo, deciding win or lose from the sign of change
 * rather than from the win flag.
 */
using UnityEngine;

public class JjcHero : MonoBehaviour {

    public UILabel name_label;
    public UILabel level_label;
    public UILabel win_label;
    public UILabel lose_label;
    public UISprite head_sprite;
    public UILabel server_label;
    public UISprite frame_sprite;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetInfo(ArenaOverLineInfo _info)
    {
        name_label.text = _info.name;
        server_label.text = "(" + _info.info + ")";
        level_label.text = _info.level.ToString();
        head_sprite.spriteName = "zhiye0"+_info.zhiye;
        // Only a positive change counts as a win; a change of 0 shows the lose label.
        if (_info.change > 0)
        {
            win_label.enabled= true;
            lose_label.enabled = false;
        }
        else
        {
            win_label.enabled = false;
            lose_label.enabled = true;
        }
        // frame_sprite is optional; when it is set, its sprite becomes the icon looked up by
        // head_frame.
        if (frame_sprite != null)
        {
            frame_sprite.spriteName = this.frame_sprite.spriteName = StaticDatar.G.m_HeadFrame_dic[_info.head_frame].icon;
        }
    }
}
