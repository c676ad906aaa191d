/*
 * Shows or hides one scene object found by name, hiding it when m_off is set, and finishes in the
 * same call even when no object has that name.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// 关灯：关掉(或打开)场景中指定名字的物体
public class RaGuanDeng : IAction
{
    ObscuredBool m_off;
    string m_name;

    public RaGuanDeng(bool _off, string _name)
    {
        m_off = _off;
        m_name = _name;
    }

    public override void DoLogic()
    {
        GameObject _go = GameObject.Find(m_name);
        if (_go != null)
            _go.SetActive(!m_off);
        m_finish = true;
    }
}
