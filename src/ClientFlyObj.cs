/*
 * Mirrors a flying skill object onto up to two scene objects. Each Update copies the
 * SkillFlyObjInfo position onto them and faces them along its direction.
 */
using UnityEngine;

public class ClientFlyObj
{
    private SkillFlyObjInfo m_core = null;
    private GameObject m_go = null;
    private GameObject m_go1 = null;
    public ClientFlyObj(SkillFlyObjInfo _fly_info, GameObject _go, GameObject _go1)
    {
        m_core = _fly_info;
        m_go = _go;
        m_go1 = _go1;
    }

    public void Update(float _dtime)
    {
        // Either object may be null and is then skipped; without a core, nothing moves.
        if (m_core != null)
        {
            if (m_go != null)
            {
                m_go.transform.position = m_core.pos;
                m_go.transform.rotation = Quaternion.LookRotation(m_core.dir);
            }
            if (m_go1 != null)
            {
                m_go1.transform.position = m_core.pos;
                m_go1.transform.rotation = Quaternion.LookRotation(m_core.dir);
            }
        }
    }

    public SkillFlyObjInfo GetCore()
    {
        return m_core;
    }
}
