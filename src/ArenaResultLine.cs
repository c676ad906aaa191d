/*
 * Fills one text row of an arena result from an ArenaOverLineInfo.
 */
using UnityEngine;

public class ArenaResultLine : MonoBehaviour {

    public UILabel m_name_label;
    public UILabel m_kill_label;
    public UILabel m_socre_label;
    public UILabel m_change_label;
    public UILabel m_server_label;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetInfo(ArenaOverLineInfo _info)
    {
        m_name_label.text = _info.name;
        // The info text is always wrapped in parentheses, so an empty info string shows as ().
        m_server_label.text = "(" + _info.info + ")";
        m_kill_label.text = _info.kill.ToString();
        m_socre_label.text = _info.score.ToString();
        m_change_label.text = _info.change.ToString();
    }
}
