/*
 * Lazily shows and caches a skip control that forwards a skip request to the CgRoot most recently
 * passed to Begin.
 */
using UnityEngine;
using GameCore;
using ResourceLoad;

public class CgSkipControl : View
{
     static CgSkipControl mInstance;
    public static CgSkipControl Instance
    {
        get
        {
            if (mInstance == null)
            {
                Single<UIHandler>.Instance.ShowControl("CgSkipControl");
                mInstance = Single<UIHandler>.Instance.GetControlInfo("CgSkipControl").view as CgSkipControl;
            }
            return mInstance;
        }
    }
    CgRoot m_cg_root = null;

    void Start()
    {

    }

    void Update()
    {
    }

    public void Begin(CgRoot _root)
    {
        if (!gameObject.activeSelf)
        {
            Single<UIHandler>.Instance.ShowControl("CgSkipControl");
        }
        // Each Begin replaces the previous root; SkipB does nothing until a root is set.
        m_cg_root = _root;
    }

    public void SkipB()
    {
        if (m_cg_root != null)
        {
            m_cg_root.Skip();
        }
    }
}
