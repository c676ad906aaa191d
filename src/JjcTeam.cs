/*
 * Lists one team's members as rows cloned from a template and shows whether the team won.
 */
using UnityEngine;
using System.Collections.Generic;

public class JjcTeam : MonoBehaviour {

    public GameObject unit;
    public UILabel m_win_label;
    public UILabel m_lose_label;

    /// <summary>
    /// Row views built so far; they are kept across calls, so later calls reuse them instead of
    /// cloning again.
    /// </summary>
    List<JjcLine> m_line_list = new List<JjcLine>();
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetInfo(List<ArenaOverLineInfo> _line_list, bool _win)
    {
        for (int i = 0; i < _line_list.Count; i++)
        {
            if (i >= m_line_list.Count)
            {
                // The template itself becomes the first row. Further rows are clones placed under
                // the same parent with the template's scale.
                if (i == 0)
                {
                    m_line_list.Add(unit.GetComponent<JjcLine>());
                }
                else
                {
                    GameObject new_unit = GameObject.Instantiate(unit) as GameObject;
                    new_unit.transform.parent = unit.transform.parent;
                    new_unit.transform.localScale = unit.transform.localScale;
                    m_line_list.Add(new_unit.GetComponent<JjcLine>());
                }
            }
            m_line_list[i].m_name_label.text = _line_list[i].name;
            // A null or empty info text leaves the server label blank instead of showing empty
            // parentheses.
            if (!string.IsNullOrEmpty(_line_list[i].info))
            {
                m_line_list[i].m_server_label.text = "(" + _line_list[i].info + ")";
            }
            else
            {
                m_line_list[i].m_server_label.text = string.Empty;
            }
            m_line_list[i].m_level_label.text = _line_list[i].level.ToString();
            m_line_list[i].m_head_sprite.spriteName = "zhiye0" + _line_list[i].zhiye;
            // Rows stack downward 84 units apart, so the third row sits at y = -168.
            m_line_list[i].transform.localPosition = new Vector3(0, - 84 * i, 0);
            m_line_list[i].gameObject.SetActive(true);
            m_line_list[i].m_frame_sprite.spriteName = StaticDatar.G.m_HeadFrame_dic[_line_list[i].head_frame].icon;
        }

        // Rows left over from a larger team are hidden rather than destroyed, ready for reuse.
        for (int i = _line_list.Count; i < m_line_list.Count; ++i)
        {
            m_line_list[i].gameObject.SetActive(false);
        }

        m_win_label.enabled = _win;
        m_lose_label.enabled = !_win;
    }
}
