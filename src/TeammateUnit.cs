using UnityEngine;


/// <summary>
/// Teammate portrait showing a job head icon and head frame for a ClientSprite, with a greyed-out
/// cross look once that teammate's HP falls to zero. Death is latched: RefreshHp only ever sets it,
/// and only SetInfo clears it.
/// </summary>
public class TeammateUnit : MonoBehaviour
{

    ClientSprite m_sprite;
    public UISprite m_head_sprite;
    public UISprite m_x_sprite;

    public UISprite m_frame_sprite;

    bool m_dead = false;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetInfo(ClientSprite _info)
    {
        m_dead = false;

        m_sprite = _info;
        m_head_sprite.spriteName = "zhiye0" + _info.GetRawInfo().jd.id;
        // Throws if the sprite's head_frame has no entry in the head frame table.
        m_frame_sprite.spriteName = StaticDatar.G.m_HeadFrame_dic[_info.GetRawInfo().head_frame].icon;
        RefreshUI();
    }

    void RefreshUI()
    {
        if (m_dead)
        {
            // Colour (0,1,1) zeroes the red channel of the head icon and the cross sprite is
            // shown.
            m_head_sprite.color = new Color(0,1,1);
            m_x_sprite.enabled = true;
        }
        else
        {
            m_head_sprite.color = Color.white;
            m_x_sprite.enabled = false;
        
        }
    }


    public ClientSprite GetInfo() {return m_sprite;}

    public void RefreshHp()
    {
        if (m_sprite.GetCore().GetHp() <= 0)
        {
            m_dead = true;
            RefreshUI();
        }
    }
}
