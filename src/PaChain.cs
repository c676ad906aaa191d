/*
 * Lays a chain of unit objects from an anchor position recorded by SetArgs, spaced evenly along
 * this object's forward direction. Each frame the distance from the anchor to the current position
 * decides how many units show. The template m_unit is itself the first unit; further units are
 * clones under the same parent, kept in m_unit_list and reused. Units beyond the current count are
 * hidden rather than destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PaChainUnitInfo
{
    public GameObject go;
    public Vector3 target;
}
public class PaChain : PaAutoEffect
{
    /// <summary>
    /// World spacing between units; also the distance needed per extra unit.
    /// </summary>
    const float m_unit_dis = 2.0f;
    public GameObject m_head;
    public GameObject m_unit;
    float m_fly_dis = 0;
    Vector3 m_bpos;
    List<PaChainUnitInfo> m_unit_list = new List<PaChainUnitInfo>();
    bool m_fly_dir = true;
    float m_release_tick = -1;
    /// <summary>
    /// Template's local height, captured at Start and reapplied to every unit so all share it.
    /// </summary>
    float m_local_y = 0;

    void Start()
    {
        m_local_y = m_unit.transform.localPosition.y;
    }
    void Update()
    {
        if (m_release_tick > 0)
        {
            m_release_tick -= Time.deltaTime;                
            if (m_release_tick <= 0)
            {
                m_release_tick = -1;
                for (int i = 0; i < m_unit_list.Count; i++)
                {
                    m_unit_list[i].go.SetActive(false);
                }
            }
        }

        float _dis = Vector3.Distance(transform.position, m_bpos);
        UpdateChain(_dis);
    }
    public override void SetLogic(float magic1, float magic2)
    {
    }

    void UpdateChain(float _dis)
    {
        // Truncates; a distance of 5.3 gives 2 units, at offsets 0 and 2 from the anchor, and
        // under 2 gives none.
        int _count = (int)(_dis / m_unit_dis);
        if (_count > 0)
        {
            for (int i = 0; i < _count; i++)
            {      
                if (m_unit_list.Count <= i)
                {
                    // Slot 0 reuses the template instead of cloning, so the template is moved and
                    // toggled like any unit.
                    if (i == 0)
                    {
                        PaChainUnitInfo _info = new PaChainUnitInfo();
                        _info.go = m_unit;
                        m_unit_list.Add(_info);
                    }
                    else
                    {
                        GameObject _unit = GameObject.Instantiate(m_unit) as GameObject;
                        // Clones share the template's parent and scale so the local height reset
                        // below means the same for all.
                        _unit.transform.parent = m_unit.transform.parent;
                        _unit.transform.localScale = m_unit.transform.localScale;
                        _unit.transform.localRotation = Quaternion.identity;
                        PaChainUnitInfo _info = new PaChainUnitInfo();
                        _info.go = _unit;
                        m_unit_list.Add(_info);
                    }
                }

                m_unit_list[i].go.transform.localPosition = Vector3.zero;
                m_unit_list[i].go.SetActive(true); 

                float _temp = m_unit_dis * (float)i;

                // Placed from the anchor along forward, not along the line between anchor and
                // current position.
                m_unit_list[i].go.transform.position = m_bpos + transform.forward * _temp;

                // Overrides only local Y, keeping the X and Z that the world placement produced.
                m_unit_list[i].go.transform.localPosition = new Vector3(m_unit_list[i].go.transform.localPosition.x, m_local_y, m_unit_list[i].go.transform.localPosition.z);
            }
        }

        // Hides surplus units when the distance shrinks; when _count is 0 this hides all of them.
        for (int i = _count; i < m_unit_list.Count; i++)
        {
            m_unit_list[i].go.SetActive(false);
        }
    }


    public override void SetArgs(float magic1, float magic2, GameObject _go1, GameObject _go2)
    {
        // Captures the current position as the new anchor and hides every unit; the next Update
        // rebuilds the chain from zero distance.
        m_bpos = transform.position;
        for (int i = 0; i < m_unit_list.Count; i++)
        {
            m_unit_list[i].go.SetActive(false);
        }
    }
}
