/*
 * Shows one buffer as an icon with a countdown. SetInfo sets the sprite and label visibility from
 * the buffer, or hides everything when given null. Update refreshes the countdown each frame while
 * the buffer's end time is non-negative.
 */
using UnityEngine;

public class BufferUiUnit : MonoBehaviour {
    IBuffer m_data;
    public UISprite m_sprite;
    public UILabel m_time_label;
    public UILabel m_end_label;
    /// <summary>
    /// Chooses whether the end label sits above (y 26) or below (y -26) the icon.
    /// </summary>
    public bool top = false;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        if( m_data != null && m_data.GetEndTime() >= 0 ) {
            // End times of 100 or more hide both labels; anything lower shows the countdown.
            if (m_data.GetEndTime() >= 100) {
                m_time_label.enabled = false;
                m_end_label.enabled = false;
            } else {
                m_time_label.enabled = true;
                m_end_label.enabled = true;
                // Two-digit times move the end label further right (x 10 instead of 6) to clear
                // the wider number.
                if( m_data.GetEndTime() >= 10 ) {
                    if( top ) {
                        m_end_label.transform.localPosition = new Vector3( 10, 26, 0 );
                    } else {
                        m_end_label.transform.localPosition = new Vector3( 10, -26, 0 );
                    }
                } else {
                    if( top ) {
                        m_end_label.transform.localPosition = new Vector3( 6, 26, 0 );
                    } else {
                        m_end_label.transform.localPosition = new Vector3( 6, -26, 0 );
                    }
                }
                // Truncates and adds one, so 4.3 seconds shows 5 and 0.2 shows 1.
                m_time_label.text = ((int)m_data.GetEndTime() + 1).ToString();
            }
        }
    }

    public void SetInfo( IBuffer _buffer )
    {
        m_data = _buffer;
        if( m_data != null ) {
            m_sprite.spriteName = m_data.GetBufferData().icon;
            m_sprite.enabled = true;
            // Only a positive end time turns the labels on; this writes the truncated value
            // without the +1, which Update replaces from its next frame when the time is below
            // 100.
            if( m_data.GetEndTime() > 0 ) {
                m_time_label.enabled = m_end_label.enabled = true;
                m_time_label.text = ((int)m_data.GetEndTime()).ToString();
            } else {
                m_time_label.enabled = m_end_label.enabled = false;
            }
        } else {
            m_sprite.enabled = m_time_label.enabled = m_end_label.enabled = false;
        }
    }
    public IBuffer GetInfo()
    {
        return m_data;
    }
}
