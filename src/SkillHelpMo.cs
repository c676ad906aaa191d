/*
 * Scene-wide holder for skill-area indicator components, reached through GetSingle. ShowArea
 * activates the indicator for one area type and deactivates the rest, always including the line.
 * HideAll and ReleaseAll act only on the round, rectangle and sector-style indicators;
 * base_rounder is never touched by these methods.
 */
using UnityEngine;

public class SkillHelpMo : MonoBehaviour 
{
    private static SkillHelpMo _single = null;
    /// <summary>
    /// Searches the scene on first use and caches the result; while none exists it returns null and
    /// searches again on every call.
    /// </summary>
    public static SkillHelpMo GetSingle()
    {
        if (_single == null)
        {
            _single = FindObjectOfType(typeof(SkillHelpMo)) as SkillHelpMo;
        }
        return _single;
    }

    public SkillAreaLine m_dis_line; 
    public SkillAreaRound m_dis_rounder; 
    public SkillAreaRecter m_dis_recter;
    public SkillAreaStor   m_dis_stor;  
    public SkillAreaRound  base_rounder;


    /// <summary>
    /// No member for the line, so every ShowArea case deactivates m_dis_line.
    /// </summary>
    public enum AreaType
    {
        ROUND,RECT,STOR
    }

    void Awake()
    {
    }
	void Start () 
    {
	}

	void Update () 
    {
	}

    /// <summary>
    /// A value outside the three cases changes nothing.
    /// </summary>
    public void ShowArea(AreaType _type)
    {
        switch (_type)
        {
            case AreaType.ROUND:
                {
                    m_dis_rounder.gameObject.SetActive(true);
                    m_dis_recter.gameObject.SetActive(false);
                    m_dis_stor.gameObject.SetActive(false);
                    m_dis_line.gameObject.SetActive(false);
                }
                break;
            case AreaType.RECT:
                {
                    m_dis_rounder.gameObject.SetActive(false);
                    m_dis_recter.gameObject.SetActive(true);
                    m_dis_stor.gameObject.SetActive(false);
                    m_dis_line.gameObject.SetActive(false);
                }
                break;
            case AreaType.STOR:
                {
                    m_dis_rounder.gameObject.SetActive(false);
                    m_dis_recter.gameObject.SetActive(false);
                    m_dis_stor.gameObject.SetActive(true);
                    m_dis_line.gameObject.SetActive(false);
                }
                break;
        }

    }

    /// <summary>
    /// Leaves m_dis_line in whatever state it already has.
    /// </summary>
    public void HideAll()
    {
        m_dis_rounder.gameObject.SetActive(false);
        m_dis_recter.gameObject.SetActive(false);
        m_dis_stor.gameObject.SetActive(false);       
    }

    /// <summary>
    /// Detaches the three indicators to the scene root, keeping their world positions, without
    /// changing their active state.
    /// </summary>
    public void ReleaseAll()
    {
        m_dis_rounder.gameObject.transform.parent = null;
        m_dis_recter.gameObject.transform.parent = null;
        m_dis_stor.gameObject.transform.parent = null;
    }
}
