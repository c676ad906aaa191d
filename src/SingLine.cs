/*
 * Cast bar that follows a ClientSprite on screen and fills from empty to full over a given time,
 * then hides itself. SetInfo attaches the sprite and hides the bar, Sing starts a fill, and Clear
 * cancels it. Update advances the fill and moves the bar to the sprite's projected screen position
 * every frame.
 */
using UnityEngine;


public class SingLine : MonoBehaviour {

    private ClientSprite m_sprite;
    public UISprite     m_front;
    public UISprite     m_back;
    private float       m_screen_offset;

    /// <summary>
    /// -1 means no cast is running; a positive value is the time left in seconds.
    /// </summary>
    private float       m_show_tick = -1;
    private float       mc_show_time = 3.0f;
	// Use this for initialization
	void Start () {

        // Screen-pixel positions are scaled by the inverse of the UI adjust factor before use as
        // local positions.
        m_screen_offset = 1.0f / UIdef.GetAdjustOffset(); 
	}
	
	// Update is called once per frame
	void Update () {

        if (m_show_tick > 0)
        {
            m_show_tick -= Time.deltaTime;
            if (m_show_tick <= 0)
            {
                m_show_tick = -1;
                Show(false);
            }
            else
            {
                // Fill grows with elapsed time: with a 3 second cast and 1 second left, the fill
                // is 1 - 1/3, about 0.67.
                m_front.fillAmount = 1 - m_show_tick / mc_show_time;
            }
        }



        if (m_sprite != null)
        {
            Vector3 pos = MainCamera.GetSingle().mCamera.WorldToScreenPoint(m_sprite.GetPos());
            transform.localPosition = pos * m_screen_offset;
        }
	}


    public void SetInfo(ClientSprite _sprite) 
    {
        m_sprite = _sprite;

        Show(false);
    }


    public void Sing(float _time)
    {


        // The total and the remaining time are both set, so the fill ratio above starts at 0 and
        // reaches 1 when the cast ends.
        m_show_tick = mc_show_time = _time;
        Show(true);

        m_front.fillAmount = 0.0f;
    }

    public void Clear()
    {
        m_show_tick = -1;
        Show(false);
    }

    public void Show(bool _show)
    {
        m_front.enabled = m_back.enabled = _show;
    }

    public int GetOwnerID()
    {
        // Needs SetInfo to have run first, since m_sprite starts null.
        return m_sprite.GetID();
    }

    public void Release()
    {
        GameObject.Destroy(gameObject);
    }
}
