/*
 * Samples a navigation path between two points into evenly spaced arrow positions, limited to
 * about m_max_dis from the start. Arrows are cloned from m_unit on demand, reused across calls,
 * placed facing along the path, then hidden. Update reveals them one at a time, m_unit_inv_time
 * apart; after the last one a round delay of m_round_delay_time runs. SetArrow refuses new paths
 * while either timer is active, so a new round only begins after the previous one has fully
 * finished.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathArrow : MonoBehaviour
{
    /// <summary>
    /// Straight-line distance from the start beyond which no more path points are taken.
    /// </summary>
    public const float m_max_dis = 10;
    public GameObject m_unit;

    List<GameObject> m_unit_list = new List<GameObject>();
    List<Vector3> m_path_list = new List<Vector3>();
    /// <summary>
    /// Number of sampled points for the current path; m_max - 1 is the index of the last arrow.
    /// </summary>
    int m_max = 0;

    public float m_unit_dis = 1.0f;
    public float m_unit_inv_time = 0.3f;
    public float m_round_delay_time = 1.0f;

    /// <summary>
    /// Both timers use -1 for idle; SetArrow accepts only when both are exactly -1.
    /// </summary>
    float m_release_tick = -1;
    float m_unit_inv_tick = -1;
    int m_current_index = -1;
    Vector3 m_bpos = new Vector3(-999, -999, -999);
  
    void Start()
    {
    }
    void Update()
    {
        // for next one
        if (m_unit_inv_tick > 0)
        {
            m_unit_inv_tick -= Time.deltaTime;
            if (m_unit_inv_tick <= 0)
            {
                // Advances to the next arrow until the last index, then switches from reveal
                // spacing to the round delay.
                if (m_current_index < m_max - 1)
                {
                    m_current_index++;
                    ShowOne();
                }
                else
                {
                    m_unit_inv_tick = -1;
                    m_release_tick = m_round_delay_time;
                }
            }
        }

        if (m_release_tick > 0)
        {
            m_release_tick -= Time.deltaTime;
            // Returning to -1 here is what lets SetArrow accept the next path.
            if (m_release_tick <= 0)
            {
                m_release_tick = -1;
            }
        }
    }

    public Vector3 GetLastPos()
    {
        // Gives Vector3.zero when no path has been sampled or the index is outside the arrow list.
        if (m_max - 1 < 0 || m_max - 1 >= m_unit_list.Count)
        {
            return Vector3.zero;
        }

        return m_unit_list[m_max - 1].transform.position;
    }

    public bool SetArrow(Vector3 _bpos, Vector3 _epos)
    {
        if (m_release_tick != -1)
        {
            return false;
        }
        if (m_unit_inv_tick != -1)
        {
            return false;
        }
    
        // Paths with fewer than two corners are rejected before any state changes.
        Vector3[] list = NavHelper.GetSingle().GetPath(_bpos, _epos);
        if (list == null || list.Length < 2)
        {
            return false;
        }

        #region get path
        {
            m_path_list.Clear();

            // Keeps each corner that lies within range and, between consecutive corners, adds
            // interior points every m_unit_dis. A 3.5-long segment with spacing 1 gives _c 3,
            // adding points at 1 and 2; the far corner is added on the next pass. The first point
            // that reaches the range is still kept before the inner loop stops.
            for (int i = 0; i < list.Length; i++)
            {
                if (Vector3.Distance(_bpos, list[i]) < m_max_dis)
                {
                    m_path_list.Add(list[i]);
                }
                if (i < list.Length - 1)
                {
                    if (Vector3.Distance(_bpos, list[i]) >= m_max_dis)
                    {
                        break;
                    }
                    Vector3 _dir = (list[i+1] - list[i]);
                    _dir.Normalize();
                    float _dis = Vector3.Distance(list[i], list[i+1]);
                    int _c = (int)(_dis / m_unit_dis);
                    for (int c = 1; c < _c; c++)
                    {
                        m_path_list.Add(list[i] + c * m_unit_dis * _dir);
                        if (Vector3.Distance(_bpos, m_path_list[m_path_list.Count - 1]) >= m_max_dis)
                        {
                            break;
                        }
                    }
                }
            }

            // With more than four points, the two nearest the start are dropped.
            if (m_path_list.Count > 4)
            {
                m_path_list.RemoveRange(0, 2);
            }


            m_max = m_path_list.Count;
        }
        #endregion

        for (int i = 0; i < m_path_list.Count; i++)
        {
            if (m_unit_list.Count <= i)
            {
                GameObject _unit = GameObject.Instantiate(m_unit) as GameObject;
                _unit.transform.parent = m_unit.transform.parent;
                _unit.transform.localScale = m_unit.transform.localScale;
                m_unit_list.Add(_unit);
            }
            m_unit_list[i].transform.position = m_path_list[i];
            // Each arrow faces the next point; the last faces away from the previous one.
            Vector3 _dir = Vector3.one;
            if (i != m_path_list.Count - 1)
            {
                _dir = m_path_list[i + 1] - m_path_list[i];
            }
            else
            {
                _dir = m_path_list[i] - m_path_list[i - 1];
            }
            _dir.Normalize();

            m_unit_list[i].transform.rotation = Quaternion.LookRotation(_dir);               
        }

        // Every cached arrow, including leftovers from longer paths, is hidden before the reveal
        // starts at index 0.
        for (int i = 0; i < m_unit_list.Count; i++)
        {
            m_unit_list[i].SetActive(false);
        }

        m_current_index = 0;
        ShowOne();
        return true;
    }

    void ShowOne()
    {
        // Turning off then on re-fires the arrow's disable and enable callbacks even if it was
        // already active.
        m_unit_list[m_current_index].SetActive(false);
        m_unit_list[m_current_index].SetActive(true);
        m_unit_inv_tick = m_unit_inv_time;
    }

    /// <summary>
    /// Only hides arrows; timers keep running, so SetArrow may still refuse until they expire.
    /// </summary>
    public void Stop()
    {
        for (int i = 0; i < m_unit_list.Count; i++)
        {
            if (m_unit_list[i] != null)
            {
                m_unit_list[i].SetActive(false);
            }
        }
    }
}
