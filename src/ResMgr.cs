/*
 * Loads, caches and hands out game objects for units, interface screens, cut-scene clips and
 * effects, all through the singleton from GetSingle. Loaded prefabs are cached by path, and unit
 * instances are pooled and parked inactive under one persistent root object. Effect prefabs carry
 * a life counter that the release methods count down or clear at once, so the next request loads
 * them again. A separate table holds objects registered by integer id until they are removed and
 * destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using ResourceLoad;

public class ResMgr
{
    Dictionary<string, Texture2D> m_icon_dic = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Interface prefabs keyed by the name passed to GetUI, not by full path.
    /// </summary>
    Dictionary<string, GameObject> m_ui_dic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Objects registered by callers under their own ids; PushObject overwrites, RemoveObject
    /// destroys.
    /// </summary>
    Dictionary<int, GameObject> m_go_dic = new Dictionary<int, GameObject>();

    Dictionary<string, GameObject> m_unit_pref_dic = new Dictionary<string, GameObject>();
    /// <summary>
    /// Every unit instance ever created stays here, matched by rtype and flagged free when it is
    /// handed back.
    /// </summary>
    List<ResUseInfo> m_unit_pool = new List<ResUseInfo>();

    Dictionary<string, FxPrefInfo> m_fx_pref_dic = new Dictionary<string, FxPrefInfo>();
    /// <summary>
    /// Holds the same FxPrefInfo objects as m_fx_pref_dic, so the life counters can be walked in
    /// order; both must be updated together.
    /// </summary>
    List<FxPrefInfo> m_fx_pref_list = new List<FxPrefInfo>();
    List<ResUseInfo> m_fx_pool = new List<ResUseInfo>();

    /// <summary>
    /// Starts at zero, so the first ReleaseDelay only releases once Time.time passes 20 seconds.
    /// </summary>
    float mLastMemoryWarningRelease;

    bool m_need_release = false;

    /// <summary>
    /// Parent for parked instances; it is marked DontDestroyOnLoad so pooled objects survive scene
    /// changes.
    /// </summary>
    GameObject m_root;
    /// <summary>
    /// Reuses an existing object named ResBank if the scene already has one, and creates it
    /// otherwise.
    /// </summary>
    private ResMgr()
    {
        if (m_root == null)
        {
            m_root = GameObject.Find("ResBank");
            if (m_root == null)
            {
                m_root = new GameObject();
                m_root.name = "ResBank";
            }
            Object.DontDestroyOnLoad(m_root);
        }
    }
    static ResMgr m_single = null;
    /// <summary>
    /// Creates the instance lazily on first call; there is no locking, so it is meant to be called
    /// from the main thread.
    /// </summary>
    public static ResMgr GetSingle()
    {
        if (m_single == null)
        {
            m_single = new ResMgr();
        }
        return m_single;
    }

    /// <summary>
    /// Loads the unit prefab on first request and then reads it from the cache; the read right
    /// after LoadRes assumes the callback has already run, otherwise the dictionary lookup throws.
    /// </summary>
    GameObject GePref(string _unit)
    {
        if (!m_unit_pref_dic.ContainsKey(_unit))
        {
            Single<ResourceHandler>.Instance.LoadRes(
                    "Prefabs/Unit/" + _unit,											//	Path
                    (res) =>															//	Callback
                    {
                        m_unit_pref_dic.Add(_unit,res as GameObject);
                    }, false);
        }
        return m_unit_pref_dic[_unit];
    }

    /// <summary>
    /// Creates or fetches the shared instance and parks it hidden under the root.
    /// </summary>
    public void PreLoadUnitGlobal(string _unit)
    {
        GameObject _go = GetUnitGlobal(_unit);
        if (_go != null)
        {
            _go.transform.parent = m_root.transform;
            _go.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the first pooled instance of this type, whether or not it is flagged free, and
    /// leaves its flag unchanged, so repeated calls share one object.
    /// </summary>
    public GameObject GetUnitGlobal(string _unit)
    {
        for (int i = 0; i < m_unit_pool.Count; i++)
        {
            if (m_unit_pool[i].rtype == _unit)
            {
                m_unit_pool[i].go.SetActive(true);
                return m_unit_pool[i].go;
            }
        }

        // No instance of this type exists yet, so a new one is created and pooled as in use.
        GameObject _go = Object.Instantiate(GePref(_unit)) as GameObject;
        ResUseInfo info = new ResUseInfo();
        info.go = _go;
        info.free = false;
        info.rtype = _unit;
        m_unit_pool.Add(info);
        return _go;
    }

    /// <summary>
    /// Creates an instance and frees it at once, so a later GetUnit finds one ready in the pool.
    /// </summary>
    public void PreLoadUnit(string _unit)
    {
        GameObject _go = GetUnit(_unit);
        ReleaseUnit(_go);
    }

    /// <summary>
    /// Takes the first free instance of the type; if none is free, a new one is always
    /// instantiated, so the pool only grows.
    /// </summary>
    public GameObject GetUnit(string _unit)
    {
        for (int i = 0; i < m_unit_pool.Count; i++)
        {
            if (m_unit_pool[i].rtype == _unit && m_unit_pool[i].free)
            {
                m_unit_pool[i].free = false;
                m_unit_pool[i].go.SetActive(true);
                return m_unit_pool[i].go;
            }
        }
        GameObject _go = Object.Instantiate(GePref(_unit)) as GameObject;
        _go.SetActive(true);
        ResUseInfo info = new ResUseInfo();
        info.go = _go;
        info.free = false;
        info.rtype = _unit;
        m_unit_pool.Add(info);
        return _go;
    }

    /// <summary>
    /// Objects not found in the pool are ignored; a found one is reparented under the root and
    /// hidden until reused.
    /// </summary>
    public void ReleaseUnit(GameObject _go)
    {
        for (int i = 0; i < m_unit_pool.Count; i++)
        {
            if (m_unit_pool[i].go == _go)
            {
                m_unit_pool[i].free = true;
                m_unit_pool[i].go.transform.parent = m_root.transform;
                m_unit_pool[i].go.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Each call loads the clip prefab again and spawns a new instance at the world origin; the
    /// instance's CgClip component then takes the given position, rotation and finish callback.
    /// </summary>
    public void PlayCgClipShot(string _name, Vector3 _pos, Quaternion _rot,CgClipFinish _finish)
    {
        Single<ResourceLoad.ResourceHandler>.Instance.LoadRes(
                "Clip/" + _name,											//	Path
                (res) =>																//	Callback
                {
                    GameObject _clip_go = res as GameObject;
                    if (_clip_go != null)
                    {
                        GameObject _clip = Object.Instantiate(_clip_go) as GameObject;
                        _clip.transform.parent = null;
                        _clip.transform.localScale = Vector3.one;
                        _clip.transform.localPosition = Vector3.zero;
                        _clip.GetComponent<CgClip>().BeginAction(_pos, _rot, _finish, true, true);
                    }
                }, false);
    }

    /// <summary>
    /// Like GePref, this relies on LoadRes completing before it returns, and the cached entry is
    /// never released.
    /// </summary>
    public GameObject GetUI(string _unit)
    {
        if (!m_ui_dic.ContainsKey(_unit))
        {
            Single<ResourceLoad.ResourceHandler>.Instance.LoadRes(
                    "Prefabs/CustomUI/" + _unit,											//	Path
                    (res) =>																//	Callback
                    {
                        m_ui_dic.Add(_unit, res as GameObject);
                    }, false);
        }
        return m_ui_dic[_unit];
    }

    public GameObject GetUIClone(string _unit)
    {
        GameObject _go = Object.Instantiate(GetUI(_unit)) as GameObject;
        return _go;
    }

    

    /// <summary>
    /// Loads and caches the prefab under path plus name, then returns a new instance; a load that
    /// yields nothing logs a warning and returns null without caching.
    /// </summary>
    public GameObject GetFx(string _fx, string _path = "Prefab_Skill_Effects/Common_Effects/")
    {
        string _key = _path + _fx;
        string _root_path = _key;
        if (!m_fx_pref_dic.ContainsKey(_root_path))
        {
            GameObject _go_temp = null;
            Single<ResourceLoad.ResourceHandler>.Instance.LoadRes(_root_path,											//	Path
                    (res) =>																//	Callback
                    {
                        _go_temp = res as GameObject;
                    }, false);

            if (_go_temp == null&&_root_path!=_key)
            {
                Single<ResourceLoad.ResourceHandler>.Instance.LoadRes(_key,											//	Path
                    (res) =>																//	Callback
                    {
                        _go_temp = res as GameObject;
                    }, false);
            }

            if (_go_temp == null)
            {
                Debug.LogWarning("特效为空：" + _path + _fx);
                return null;
            }

            // The life counter starts at Config.MemLv; with a value of 3, the third timed release
            // drops this entry.
            FxPrefInfo info = new FxPrefInfo();
            info.pref = _go_temp;
            info.life = Config.MemLv;
            info.name = _root_path;

            m_fx_pref_dic.Add(_root_path, info);
            m_fx_pref_list.Add(info);
        }
        GameObject _go = Object.Instantiate(m_fx_pref_dic[_root_path].pref) as GameObject;
        ResUseInfo _info = new ResUseInfo();
        _info.go = _go;
        _info.free = false;
        _info.rtype = _path + _fx;
        return _go;
    }

    /// <summary>
    /// Chooses a quality variant of the effect, falls back to the base name, and moves the instance
    /// to the Sprite layer.
    /// </summary>
    public GameObject GetFx(GameCore.QUALITY _qat, string _fx, string _path = "Prefab_Skill_Effects/Common_Effects/", bool _force = false)
    {
        // Forced loads skip the cache and the variant suffix entirely, loading path plus name
        // fresh each time.
        if (_force)
        {
            GameObject _go_temp = null;
            Single<ResourceLoad.ResourceHandler>.Instance.LoadRes(_path + _fx,											//	Path
                    (res) =>																//	Callback
                    {
                        _go_temp = res as GameObject;
                    }, false);
            if (_go_temp == null)
            {
                Debug.LogWarning("特效为空：" + _path + _fx);
                return null;
            }
            GameObject _go_1 = Object.Instantiate(_go_temp) as GameObject;
            Utility.SetLayer(_go_1.transform, "Sprite");
            return _go_1;
        }

        string _key = _path + _fx;
        string _root_path = _key;
        // HIGH and MIDDLE both map to the _High suffix; any other quality keeps the bare key.
        switch (_qat)
        {
            case QUALITY.HIGH:
            case QUALITY.MIDDLE:
                _root_path = _key+"_High";
                break;
            case QUALITY.LOW:
                _root_path = _key+"_Low";
                break;
        }
        if (!m_fx_pref_dic.ContainsKey(_root_path))
        {
            GameObject _go_temp = null;
            Single<ResourceLoad.ResourceHandler>.Instance.LoadRes(_root_path,											//	Path
                    (res) =>																//	Callback
                    {
                        _go_temp = res as GameObject;
                    }, false);

            // With path "A/", name "Hit" and LOW quality, "A/Hit_Low" is tried first and "A/Hit"
            // second; whichever loads is cached under "A/Hit_Low", so the next request reuses it
            // without loading again.
            if(_go_temp==null&&_root_path!=_key)
            {
                Single<ResourceLoad.ResourceHandler>.Instance.LoadRes(_key,											//	Path
                    (res) =>																//	Callback
                    {
                        _go_temp = res as GameObject;
                    }, false);
            }

            if(_go_temp == null)
            {
                Debug.LogWarning("特效为空：" + _path + _fx);
                return null;
            }

            FxPrefInfo info = new FxPrefInfo();
            info.pref = _go_temp;
            info.life = Config.MemLv;
            info.name = _root_path;

            m_fx_pref_dic.Add(_root_path, info);
            m_fx_pref_list.Add(info);
        }
        GameObject _go = Object.Instantiate(m_fx_pref_dic[_root_path].pref) as GameObject;
        ResUseInfo _info = new ResUseInfo();
        _info.go = _go;
        _info.free = false;
        _info.rtype = _path + _fx;
        Utility.SetLayer(_go.transform, "Sprite");
        return _go;
    }

    /// <summary>
    /// Effects are destroyed outright rather than pooled.
    /// </summary>
    public void ReleaseFx(GameObject _go)
    {
        Object.Destroy(_go);
    }

    /// <summary>
    /// Registering an id that already exists replaces the stored object without destroying the old
    /// one.
    /// </summary>
    public void PushObject(int _id, GameObject _go)
    {
        if (!m_go_dic.ContainsKey(_id))
        {
            m_go_dic.Add(_id, _go);
        }
        else
        {
            m_go_dic[_id] = _go;
        }
    }

    public GameObject GetObject(int _id)
    {
        if (m_go_dic.ContainsKey(_id))
        {
            return m_go_dic[_id];
        }
        return null;
    }

    public void RemoveObject(int _id)
    {
        if (m_go_dic.ContainsKey(_id))
        {
            Object.Destroy(m_go_dic[_id]);
            m_go_dic.Remove(_id);
        }
    }

    /// <summary>
    /// With true, every cached effect entry is dropped; with false, each counter goes down by one
    /// and entries reaching zero are dropped. Dropped prefabs are only removed from the cache, and
    /// later requests load them again.
    /// </summary>
    public void ReleaseFx(bool _right_now)
    {
        List<FxPrefInfo> _release_list = new List<FxPrefInfo>();
        for (int i = 0; i < m_fx_pref_list.Count; i++)
        {
            if (_right_now)
            {
                _release_list.Add(m_fx_pref_list[i]);
            }
            else
            {
                 m_fx_pref_list[i].life--;
                 if (m_fx_pref_list[i].life <= 0)
                 {
                     _release_list.Add(m_fx_pref_list[i]);
                 }
            }
        }

        // Removal happens in a second pass because the first loop is indexing m_fx_pref_list and
        // cannot remove from it while walking it.
        if (_release_list.Count > 0)
        {
            for (int i = 0; i < _release_list.Count; i++)
            {
                m_fx_pref_list.Remove(_release_list[i]);
                m_fx_pref_dic.Remove(_release_list[i].name);
            }
        }
    }

    /// <summary>
    /// Effect counters tick down once, and the avatar bank, if present, runs its own timed release.
    /// </summary>
    public void ReleaseResources()
    {
        ReleaseFx(false);
        if (AvatarBank.GetSingle() != null)
        {
            AvatarBank.GetSingle().ReleaseResources();
        }
    }

    public void ReleaseImmediately()
    {
        ReleaseFx(true);
        if (AvatarBank.GetSingle() != null)
        {
            AvatarBank.GetSingle().ReleaseImmediately();
        }
    }

    /// <summary>
    /// Config.LowMem chooses between clearing every cache at once and the gradual countdown.
    /// </summary>
    public void ReleaseResourceByMemory()
    {
        if (Config.LowMem)
        {
            ReleaseImmediately();
        }
        else
        {
            ReleaseResources();
        }
    }

    public void ReleaseDelay()
    {
        // Throttles releases to at most one every 20 seconds; calls inside that window do nothing.
        float delay = Time.time - mLastMemoryWarningRelease;
        if (delay > 20)
        {
            mLastMemoryWarningRelease = Time.time;
            ResMgr.GetSingle().ReleaseResources();
            Single<GameCore.UIHandler>.Instance.ClearMemoryImmediately();
        }
    }
}
