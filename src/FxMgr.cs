/*
 * Singleton that plays visual effects. It loads effect objects through ResMgr at a quality picked
 * from config, game mode and frame-rate state, and parents them under a "FxRoot" object. Each
 * effect is wrapped in an Fx that carries a lifetime and the ids gid, pid, sid and tid, and is
 * kept in m_fx_list. Update advances every Fx and drops finished ones, while the Remove methods
 * look effects up by those ids. Objects handed to RestoreOtherFx are kept apart and destroyed only
 * by Clear. With mEditModel set, finished effects stay in the list and the Remove methods do
 * nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameCore;

public class FxMgr
{
    private GameObject m_root_go;
    public bool mEditModel = false;
    private List<Fx> m_fx_list = new List<Fx>();
    private List<Fx> m_remove_list = new List<Fx>();
    private List<GameObject> m_other_fx_list = new List<GameObject>();
    private FxMgr()
    {
        if (m_root_go == null)
        {
            m_root_go = new GameObject();
            m_root_go.name = "FxRoot";
        }
    }
    /// <summary>
    /// Created lazily on the first GetSingle call; nothing here resets it.
    /// </summary>
    static private FxMgr m_single = null;
    static public FxMgr GetSingle()
    {
        if (m_single == null)
        {
            m_single = new FxMgr();
        }
        return m_single;
    }
    // 预加载时使用
    public void PreLoadFx(string _file_name, Vector3 _pos)
    {
        if (string.IsNullOrEmpty(_file_name))
            return;

        // The root is recreated on demand because the scene object can be destroyed while the
        // singleton lives on.
        if (m_root_go == null)
        {
            m_root_go = new GameObject();
            m_root_go.name = "FxRoot";
        }

        if (false == StaticDataMgr.FxConfigExit(_file_name))
        {
            return;
        }

        GameObject go = null;
        QUALITY quality = Config.Quality;
        if (Single<FightState>.Instance.MulPlayerMode())
        {
            quality = QUALITY.LOW;
        }

        go = ResMgr.GetSingle().GetFx(quality, _file_name, StaticDataMgr.FxPath(_file_name), false);
        if (go != null)
        {
            go.transform.parent = m_root_go.transform;
            go.transform.position = _pos;

            Fx fx = new Fx(Single<FightState>.Instance.GetFxGId(), go, 1.0f, -1, -1, -1);
            fx.SetFinish(false);
            m_fx_list.Add(fx);
        }

        if (quality != QUALITY.LOW)
        {
            go = ResMgr.GetSingle().GetFx(QUALITY.LOW, _file_name, StaticDataMgr.FxPath(_file_name), false);
            if (go != null)
            {
                go.transform.parent = m_root_go.transform;
                go.transform.position = _pos;

                Fx fx = new Fx(Single<FightState>.Instance.GetFxGId(), go, 1.0f, -1, -1, -1);
                fx.SetFinish(false);
                m_fx_list.Add(fx);
            }
        }
    }


    /// <summary>
    /// Returns null when effects are disabled or the load fails; otherwise the object placed at
    /// _pos with rotation _dir, tracked with _time as its Fx lifetime argument.
    /// </summary>
    public GameObject PlayOneShot(string _fx_name, Vector3 _pos, Quaternion _dir, int _gid = -1, float _time = 5.0f,
        int _pid = -1, int _sid = -1, int _tid = -1)
    {
        if (PerformanceTest.EnableEffect == false)
        {
            return null;
        }

        GameObject go = GetFx(_fx_name);
        if (go != null)
        {
            go.transform.parent = m_root_go.transform;
            go.transform.position = _pos;
            go.transform.rotation = _dir;
            Fx fx = new Fx(_gid, go, _time, _pid, _sid, _tid);
            fx.SetFinish(false);
            m_fx_list.Add(fx);
        }
        return go;
    }

    /// <summary>
    /// Resolves the quality in steps. Config.Quality comes first, multi-player forces LOW, and a
    /// FightState edit mode overrides both with LOW or HIGH from EditLowQua. An active performance
    /// test (outside that edit mode) then decides between LOW and MIDDLE. Otherwise the frame-rate
    /// state decides: GOOD keeps the resolved quality, and LOW or any unknown state forces LOW.
    /// </summary>
    private GameObject GetFx(string _file_name)
    {
        if (string.IsNullOrEmpty(_file_name))
            return null;

        if (m_root_go == null)
        {
            m_root_go = new GameObject();
            m_root_go.name = "FxRoot";
        }

        if (false == StaticDataMgr.FxConfigExit(_file_name))
        {
            Debug.Log("Fx is Not in Config:" + _file_name);
            return null;
        }

        GameObject go = null;

        // In this edit mode, an object with the same name is destroyed first and the effect is
        // always loaded at HIGH.
        if (mEditModel)
        {
            GameObject old_go = GameObject.Find(_file_name);
            if (old_go != null)
            {
                GameObject.Destroy(old_go);
            }

            go = ResMgr.GetSingle().GetFx(QUALITY.HIGH, _file_name, StaticDataMgr.FxPath(_file_name), mEditModel);
        }
        else
        {
            QUALITY quality = Config.Quality;
            if (Single<FightState>.Instance.MulPlayerMode())
            {
                quality = QUALITY.LOW;
            }

            // 低端配置
            if (Single<FightState>.Instance.EditModel)
            {
                if (Single<FightState>.Instance.EditLowQua)
                {
                    quality = QUALITY.LOW;
                }
                else
                {
                    quality = QUALITY.HIGH;
                }
            }

            if (PerformanceTest.IsEnable && Single<FightState>.Instance.EditModel == false)
            {
                go = ResMgr.GetSingle().GetFx(PerformanceTest.lowSkillEffect ? QUALITY.LOW : QUALITY.MIDDLE, _file_name, StaticDataMgr.FxPath(_file_name), mEditModel);
            }
            else if (Leesaner.GetSingle() != null)
            {
                switch (Leesaner.GetSingle().GetState())
                {
                    case FpsState.GOOD:
                        go = ResMgr.GetSingle().GetFx(quality, _file_name, StaticDataMgr.FxPath(_file_name), mEditModel);
                        break;
                    case FpsState.POOR:
                        {
                            // Under POOR frame rate an empty GameObject is returned, so callers
                            // still get an object to place and track but nothing is drawn.
                            go = new GameObject();
                        }
                        break;
                    case FpsState.LOW:
                    default:
                        go = ResMgr.GetSingle().GetFx(QUALITY.LOW, _file_name, StaticDataMgr.FxPath(_file_name), mEditModel);
                        break;
                }
            }
            else
            {
                go = ResMgr.GetSingle().GetFx(quality, _file_name, StaticDataMgr.FxPath(_file_name), mEditModel);
            }
        }

        return go;
    }

    public GameObject PlayByPosDir(int _gid, JDNSkillEffectFx _data, int _pid, int _sid, int _tid,
        Vector3 _pos, Vector3 _dir, GameObject _go1, GameObject _go2, bool _one_shot)
    {
        if (PerformanceTest.EnableEffect == false)
        {
            return null;
        }

        GameObject go = GetFx(_data.file_name);
        if (go != null)
        {
            // extern_life is scaled by 0.001 into the same argument PlayOneShot fills with _time;
            // for example 1500 becomes 1.5.
            Fx fx = new Fx(_gid, go, _data.extern_life * 0.001f, _pid, _sid, _tid);
            m_fx_list.Add(fx);

            go.transform.parent = m_root_go.transform;
            go.transform.localScale = new Vector3(_data.offset_x, _data.offset_y, _data.offset_z);
            // Rotation is set before position so that right, up and forward already follow _dir.
            // For example, x = 50 moves the effect 0.5 units along its own right axis.
            go.transform.rotation = Quaternion.LookRotation(_dir);
            go.transform.position = _pos + _data.x * 0.01f * go.transform.right + _data.y * 0.01f * go.transform.up + _data.z * 0.01f * go.transform.forward;

            // 取得特效动力联机信息
            var paAutos = go.GetComponentsInChildren<PaAutoEffect>();

            foreach (var paAuto in paAutos)
            {
                if (paAuto != null)
                    paAuto.SetArgs(_data.magic1, _data.magic2, _go1, _go2);
            }

            if (_one_shot && (!mEditModel))
                fx.SetFinish(false);
        }
        return go;
    }

    /// <summary>
    /// Unlike PlayByPosDir, the offset is applied along world axes and the rotation comes from
    /// rot_x, rot_y and rot_z relative to FxRoot. SetFinish is not called on the new Fx here.
    /// </summary>
    public GameObject PlayByPos(int _gid, JDNSkillEffectFx _data, int _pid, int _sid, int _tid,
        Vector3 _pos, GameObject _go1, GameObject _go2)
    {
        if (PerformanceTest.EnableEffect == false)
        {
            return null;
        }

        GameObject go = GetFx(_data.file_name);
        if (go != null)
        {
            Fx fx = new Fx(_gid, go, _data.extern_life * 0.001f, _pid, _sid, _tid);
            m_fx_list.Add(fx);

            go.transform.parent = m_root_go.transform;
            go.transform.localScale = new Vector3(_data.offset_x, _data.offset_y, _data.offset_z);
            go.transform.position = _pos + new Vector3(_data.x * 0.01f, _data.y * 0.01f, _data.z * 0.01f);
            go.transform.localRotation = Quaternion.Euler(_data.rot_x, _data.rot_y, _data.rot_z);

            // 取得特效动力联机信息
            var paAutos = go.GetComponentsInChildren<PaAutoEffect>();

            // Every PaAutoEffect in the hierarchy gets the magic values and the two extra objects.
            foreach (var paAuto in paAutos)
            {
                if (paAuto != null)
                    paAuto.SetArgs(_data.magic1, _data.magic2, _go1, _go2);
            }
        }
        return go;
    }

    public void Play(int _gid, GameObject _owner, JDNSkillEffectFx _data, bool _follow, bool _one_shot,
        int _pid, int _sid, int _tid, Vector3 _dir, GameObject _go1 = null, GameObject _go2 = null)
    {
        if (PerformanceTest.EnableEffect == false)
        {
            return;
        }

        GameObject go = GetFx(_data.file_name);
        if (go != null)
        {
            // Without a bone name the owner's own transform is used. _owner must not be null,
            // because its transform is read first.
            Transform bone = _owner.transform;
            if (string.IsNullOrEmpty(_data.bone) == false)
            {
                bone = FindGo(_owner, _data.bone);
            }

            go.transform.localScale = new Vector3(_data.offset_x, _data.offset_y, _data.offset_z);

            // With bone_model 0, the offset is applied once along the bone's axes and the effect
            // is parented to the bone. Any other model gets its placement from the Fx below.
            if (_data.bone_model == 0)
            {
                go.transform.position =
                    bone.position +
                    _data.x * 0.01f * bone.right +
                    _data.y * 0.01f * bone.up +
                    _data.z * 0.01f * bone.forward;
            }

            go.transform.parent = bone;

            // A non-zero _dir gives a world-space facing; otherwise the Euler angles are applied
            // relative to the bone.
            if (_dir != Vector3.zero)
            {
                go.transform.rotation = Quaternion.LookRotation(_dir);
            }
            else
            {
                go.transform.localRotation = Quaternion.Euler(_data.rot_x, _data.rot_y, _data.rot_z);
            }

            // 取得特效动力联机信息
            var paAuto = go.GetComponent<PaAutoEffect>();
            if (paAuto != null)
            {
                paAuto.SetArgs(_data.magic1, _data.magic2, _go1, _go2);
            }

            // Setting the parent keeps the world pose, so a non-following effect stays where it
            // was placed but no longer moves with the bone.
            if (_follow == false)
                go.transform.parent = m_root_go.transform;

            Fx fx = null;
            if (_data.bone_model == 0)
            {
                fx = new Fx(_gid, go, _data.extern_life * 0.001f, _pid, _sid, _tid);
            }
            else
            {
                // For nonzero bone models the effect sits under FxRoot with identity rotation, and
                // the Fx receives the bone and the offset in units (x * 0.01 and so on).
                go.transform.parent = m_root_go.transform;
                go.transform.localRotation = Quaternion.identity;
                fx = new Fx(_gid, go, _data.extern_life * 0.001f, _pid, _sid, _tid,
                    bone, new Vector3(_data.x * 0.01f, _data.y * 0.01f, _data.z * 0.01f));
            }


            if (_one_shot && (!mEditModel))
                fx.SetFinish(false);
            m_fx_list.Add(fx);
        }
    }

    /// <summary>
    /// Returns null only for a null root. "Root" maps to the root itself. Otherwise the first
    /// transform named _bone among the root and its active descendants is returned, falling back to
    /// the root when none matches.
    /// </summary>
    public Transform FindGo(GameObject _root, string _bone)
    {
        if (_root == null)
            return null;

        if (_bone == "Root")
        {
            return _root.transform;
        }

        var trans = _root.GetComponentsInChildren<Transform>();
        foreach (var tran in trans)
        {
            if (tran.name == _bone)
            {
                return tran;
            }
        }

        return _root.transform;
    }
    /// <summary>
    /// Finished effects are gathered first and removed after the loop, so m_fx_list is not changed
    /// while it is being indexed.
    /// </summary>
    public void Update(float _dtime)
    {
        for (int i = 0; i < m_fx_list.Count; ++i)
        {
            m_fx_list[i].Update(_dtime);
            if (m_fx_list[i].IsFinish() && (!mEditModel))
                m_remove_list.Add(m_fx_list[i]);
        }

        if (m_remove_list.Count > 0)
        {
            for (int i = 0; i < m_remove_list.Count; ++i)
            {
                m_remove_list[i].Release();
                m_fx_list.Remove(m_remove_list[i]);
            }
            m_remove_list.Clear();
        }
    }

    /// <summary>
    /// Every matching entry is released, not just the first, but it stays in m_fx_list; entries
    /// leave the list only in Update or Clear.
    /// </summary>
    public void RemoveFxByMakderAndSkill(int _pid, int _sid)
    {
        if (false == mEditModel)
        {
            for (int i = 0; i < m_fx_list.Count; ++i)
            {
                if (m_fx_list[i].GetPid() == _pid && m_fx_list[i].GetSid() == _sid)
                {
                    m_fx_list[i].SetFinish(true);
                    m_fx_list[i].Release();
                }
            }
        }
    }

    public void RemoveFxByTarget(int _tid)
    {
        if (false == mEditModel)
        {
            for (int i = 0; i < m_fx_list.Count; ++i)
            {
                if (m_fx_list[i].GetTid() == _tid)
                {
                    m_fx_list[i].SetFinish(true);
                    m_fx_list[i].Release();
                }
            }
        }
    }

    /// <summary>
    /// A single id is matched against both the maker id and the target id.
    /// </summary>
    public void RemoveFxByBoth(int _id)
    {
        if (false == mEditModel)
        {
            for (int i = 0; i < m_fx_list.Count; ++i)
            {
                if (m_fx_list[i].GetPid() == _id || m_fx_list[i].GetTid() == _id)
                {
                    m_fx_list[i].SetFinish(true);
                    m_fx_list[i].Release();
                }
            }
        }
    }

    public void RemoveFxByMaker(int _pid)
    {
        if (false == mEditModel)
        {
            for (int i = 0; i < m_fx_list.Count; ++i)
            {
                if (m_fx_list[i].GetPid() == _pid)
                {
                    m_fx_list[i].SetFinish(true);
                    m_fx_list[i].Release();
                }
            }
        }
    }

    /// <summary>
    /// Only the first Fx with this gid is affected, and it is not released here; _stop_emit is
    /// passed to SetFinish as is.
    /// </summary>
    public void RemoveFx(int _gid, bool _stop_emit = true)
    {
        if (false == mEditModel)
        {
            for (int i = 0; i < m_fx_list.Count; ++i)
            {
                if (m_fx_list[i].GetGid() == _gid)
                {
                    m_fx_list[i].SetFinish(_stop_emit);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Unlike RemoveFx, this ignores mEditModel and releases the first match at once; the entry
    /// stays in the list.
    /// </summary>
    public void ReleaseFx(int _gid)
    {
        for (int i = 0; i < m_fx_list.Count; ++i)
        {
            if (m_fx_list[i].GetGid() == _gid)
            {
                m_fx_list[i].SetFinish(true);
                m_fx_list[i].Release();
                break;
            }
        }
    }

    /// <summary>
    /// Releases every tracked effect and destroys the stored extra objects; FxRoot itself is kept.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < m_fx_list.Count; ++i)
        {
            m_fx_list[i].Release();
        }
        m_fx_list.Clear();
        m_remove_list.Clear();

        for (int i = 0; i < m_other_fx_list.Count; ++i)
        {
            // The null check also skips objects that Unity has already destroyed.
            if (m_other_fx_list[i] != null)
            {
                GameObject.Destroy(m_other_fx_list[i]);
            }
        }
        m_other_fx_list.Clear();
    }

    /// <summary>
    /// Stored objects are destroyed only by Clear; nothing here releases them earlier.
    /// </summary>
    public void RestoreOtherFx(GameObject _fx)
    {
        m_other_fx_list.Add(_fx);
    }
}
