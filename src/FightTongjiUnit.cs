/*
 * Fills one statistics row: name, class icon, value, a percent of the total, and a bar whose width
 * scales with that share. SetInfo returns the truncated percent so the page can make all rows add
 * up to 100.
 */
using UnityEngine;
using GameCore;

public class FightTongjiUnit : MonoBehaviour
{
    const int mc_min_lenght = 18;
    public UILabel m_name_label;
    public UILabel m_hurt_label;
    public UILabel m_offset_label;
    public UISprite m_exp_line;
    public UISprite m_head_sprite;
    public UISprite m_frame_sprite;
    public float mc_exp_lenght;
    int m_offset_value;
    // Use this for initialization
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        
    }
    public int SetInfo(string _name, int _occ, int _value, int _total,int _head_frame)
    {
        int persent = 0;
        m_name_label.text = _name;
        m_head_sprite.spriteName = "zhiye0" + _occ;
        m_hurt_label.text = _value.ToString();
        // A zero value hides the bar and shows 0% without dividing, so a total of zero never
        // reaches the division.
        if (_value == 0)
        {
            m_exp_line.enabled = false;
            m_offset_label.text = "0%";
        }
        else
        {
            m_exp_line.enabled = true;
            float f_persent = (float)_value / (float)_total;
            // Truncates: 50 of 300 gives 0.1667 and percent 16, and with mc_exp_lenght at 228 the
            // bar is 38 wide. Small shares are held at the 18-unit minimum.
            persent =(int) (f_persent * 100f);
            m_offset_label.text = persent.ToString()+ "%";
            m_exp_line.width = Mathf.Max( mc_min_lenght,  (int)(f_persent *  mc_exp_lenght));
        }
        m_offset_value = persent;
        if (m_frame_sprite != null)
        {
            m_frame_sprite.spriteName = StaticDatar.G.m_HeadFrame_dic[_head_frame].icon;
        }
        return persent;
    }
    public void AdjustOffsetV(int _v)
    {
        // Changes only the text; m_offset_value and the bar width keep the unadjusted value.
        m_offset_label.text = (m_offset_value+_v).ToString() + "%";
    }
}
