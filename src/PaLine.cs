/*
 * Keeps a two-point LineRenderer stretched between two objects given to SetArgs. Each frame, for
 * each object, it searches the hierarchy for the first transform whose name contains "Bip001
 * Spine" and uses its position, else the object's root position.
 */
using UnityEngine;

public class PaLine : PaAutoEffect
{
    public LineRenderer line;
    private GameObject m_go1;
    private GameObject m_go2;

    void Start()
    {
    }
    void Update()
    {
        // Nothing happens until SetArgs supplies both objects; a destroyed object compares equal
        // to null, so the line then stops updating.
        if (m_go1 != null && m_go2 !=null)
        {
            Vector3 _pos = m_go1.transform.position;
            Vector3 _e_pos = m_go2.transform.position;

            // Searched every frame and includes the root itself, so a matching root name wins
            // before its children.
            Transform[] _trans_list = m_go1.GetComponentsInChildren<Transform>();
            foreach(Transform _trans in _trans_list)
            {
                if (_trans.name.Contains("Bip001 Spine") == true)
                {
                    _pos = _trans.position;
                    break;
                }
            }

            _trans_list = m_go2.GetComponentsInChildren<Transform>();
            foreach (Transform _trans in _trans_list)
            {
                if (_trans.name.Contains("Bip001 Spine") == true)
                {
                    _e_pos = _trans.position;
                    break;
                }
            }

            line.SetPosition(0, _pos);
            line.SetPosition(1, _e_pos);
        }
    }

    public override void SetArgs(float magic1, float magic2, GameObject _go1, GameObject _go2)
    {
        m_go1 = _go1;
        m_go2 = _go2;
    }
}
