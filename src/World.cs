/*
 * Manages a lazily created singleton that switches between a world view and the main city and
 * moves the operating camera between named nodes. GetSingle instantiates the "World" unit through
 * the UI handler on first use and parents it under the game's main object. Init runs once, from
 * Start or on demand from SetWorld and Play. When no MainCamera exists it enables the test camera,
 * drives Camera.main and turns on debug mode; otherwise it drives the MainCamera. SetWorld toggles
 * the world root and the camera's clear settings, and SetMainCity toggles the "Artist" city and
 * its effects. Play snaps or tweens the camera to a node under CameraRoot and remembers that
 * node's name for the next tween.
 */
using System;
using System.Collections.Generic;
using GameCore;
using UnityEngine;
using Object = UnityEngine.Object;

public class World : MonoBehaviour
{
	
    /// <summary>
    /// Set only by SetWorld and read back by InWorld.
    /// </summary>
    private bool m_in_world = false;
    static private World _single = null;

    /// <summary>
    /// mCityEffect:主城特效处理
    /// </summary>
    GameObject mCityEffect = null;

    /// <summary>
    /// Guards Init so the camera choice is made only once, whichever caller reaches it first.
    /// </summary>
    private bool m_init;

    public GameObject m_root;
    public Transform CameraRoot;
    public Transform MonsterRoot;
    /// <summary>
    /// Built once, on the first debug OnGUI pass, from this object and all of its active
    /// descendants.
    /// </summary>
    private List<Transform> m_camera_node_list;
    /// <summary>
    /// The first fade pair times and eases the leg to a "_Begin" node, the second pair the leg to
    /// the target node, and m_delay_time delays the start of both; the ease strings are iTween ease
    /// type names.
    /// </summary>
    public float m_fade_time1 = 1;
    public string m_fade_math1 = "easeInCubic";
    public float m_fade_time2 = 1;
    public string m_fade_math2 = "easeOutCubic";
    public float m_delay_time;

    private GameObject m_op_camera;
    private bool IsDebug = false;
    private GameObject m_city;
    public Camera m_test_camera;
    /// <summary>
    /// Name of the last node passed to Play, used to find "&lt;name&gt;_Begin" when tweening away
    /// from it.
    /// </summary>
    private string m_current;
    public Color m_solid_color;
    /// <summary>
    /// 获取世界单例
    /// </summary>
    /// <returns></returns>
    public static World GetSingle()
    {
        if (_single == null)
        {
            // The first call creates the instance and places it at local position (100, 0, 100)
            // under the game's main object.
            GameObject _go = Single<GameCore.UIHandler>.Instance.GetUnitInstance("World");
            _single = _go.GetComponent<World>();
            _single.transform.parent = GameMain.GetSingle().transform;
            _single.transform.localPosition = new Vector3(100, 0, 100);
        }
        return _single;
    }

    /// <summary>
    /// 是否在世界中
    /// </summary>
    /// <returns></returns>
    public bool InWorld()
    {
        return m_in_world;
    }

    void Start()
    {
        Init();
    }

    void Init()
    {
        if (!m_init)
        {
            m_init = true;
            if (MainCamera.GetSingle() == null)
            {
                IsDebug = true;
                m_test_camera.enabled = true;
                m_op_camera = Camera.main.gameObject;
            }
            else
            {
                IsDebug = false;
                m_test_camera.enabled = false;
                m_op_camera = MainCamera.GetSingle().gameObject;
            }

        }
    }

    /// <summary>
    /// curCity:主城
    /// </summary>
    public GameObject curCity
    {
        get
        {
            if (m_city == null)
            {
                // GameObject.Find returns only active objects, so the city must be active the
                // first time this is read; after that the cached reference survives
                // SetActive(false).
                m_city = GameObject.Find("Artist");
            }
            return m_city;
        }
    }

    public void SetMainCity(bool show = true)
    {
        if (curCity != null)
        {
            curCity.SetActive(show);
            if (curCity.name.Equals("Artist"))
            {
                if (mCityEffect == null)
                {
                    mCityEffect = GameObject.Find("effects");
                }
            }

            if (mCityEffect != null)
            {
                // At low quality the city effects stay hidden even when the city is shown.
                if (Config.Quality == QUALITY.LOW)
                {
                    mCityEffect.SetActive(false);
                }
                else
                {
                    mCityEffect.SetActive(show);
                } 
            }
        }
    }

    /// <summary>
    /// 显示世界
    /// </summary>
    /// <param name="show">是否显示</param>
    public void SetWorld(bool show)
    {
        Init();

        m_in_world = show;

        // The Camera may be on the operating object itself or on one of its children.
        Camera cam = m_op_camera.GetComponentInChildren<Camera>();
        if (show)
        {
            cam.fieldOfView = 60;
            cam.clearFlags = CameraClearFlags.SolidColor;
            cam.backgroundColor = m_solid_color;
        }
        else
        {
            cam.clearFlags = CameraClearFlags.Skybox;
        }

        // SetDummy runs only when entering the world with a real MainCamera, not in debug mode.
        if (InWorld() && !IsDebug)
        {
            m_op_camera.GetComponent<MainCamera>().SetDummy();
        }
        // The masker is shown only when the root's active state actually changes, not on repeated
        // calls with the same value.
        if (m_root.activeSelf != show)
            Masker.Show(true);
        m_root.SetActive(show);

    }

    /// <summary>
    /// 切换到世界
    /// </summary>
    /// <param name="show">true为开启，false为关闭</param>
    public void SwitchToWorld(bool show)
    {
        // True shows the world and hides the city; false does the reverse.
        SetWorld(show);
        SetMainCity(!show);
    }
	
	
    /// <summary>
    /// 切换到主城
    /// </summary>
    /// <param name="show">true为关闭主城，false为开启主城</param>
    public void SwitchToMainCity(bool show)
    {
        // Performs the same steps as SwitchToWorld, so true here also hides the city.
        SetWorld(show);
        SetMainCity(!show);
    }

    public Transform GetMonsterNode(string _name)
    {
        // GetComponentsInChildren includes the root itself and skips inactive children; the first
        // match in depth-first order wins, and an unknown name returns MonsterRoot.
        foreach (Transform _transform in MonsterRoot.GetComponentsInChildren<Transform>())
        {
            if (_transform != null)
            {
                if (_transform.name == _name)
                    return _transform;
            }
        }
        return MonsterRoot;
    }

    public Transform GetCameraNode(string _name)
    {
        foreach (Transform _transform in CameraRoot.GetComponentsInChildren<Transform>())
        {
            if (_transform != null)
            {
                if (_transform.name == _name)
                    return _transform;
            }
        }
        return CameraRoot;
    }
    /// <summary>
    /// In debug mode only, draws one button per node in five columns of 100 by 20; node 7 is drawn
    /// at (200, 20). Clicking a button tweens the camera to that node rather than snapping to it.
    /// </summary>
    void OnGUI()
    {
        if (IsDebug)
        {
            if (m_camera_node_list == null)
            {
                m_camera_node_list = new List<Transform>();
                foreach (Transform _transform in transform.GetComponentsInChildren<Transform>())
                {
                    m_camera_node_list.Add(_transform);
                }
            }
            for (int i = 0; i < m_camera_node_list.Count; i++)
            {
                float _w = i%5*100;
                float _h = i/5*20;
                if (GUI.Button(new Rect(_w, _h, 100, 20), m_camera_node_list[i].name))
                {
                    Play(m_camera_node_list[i].name, m_camera_node_list[i].name, false);
                }
            }
        }
    }

    /// <summary>
    /// Destroys the camera's iTween components directly, stopping any tweens still in progress.
    /// </summary>
    public void StopAnim()
    {
        iTween[] _itween = m_op_camera.GetComponents<iTween>();
        if (_itween.Length == 0)
            return;
        for (int i = _itween.Length - 1; i >= 0; i--)
        {
            Destroy(_itween[i]);
        }
    }

    public void Play(string _name, string _flower = null, bool _force = true,bool _dir = true)
    {
        Init();
        // Stops the camera's running tweens first so that new ones do not stack on top of them.
        iTween.Stop(m_op_camera);

        // GetCameraNode falls back to CameraRoot, so an unknown name moves the camera to the root.
        Transform _transform = GetCameraNode(_name);
        if (_transform != null)
        {
            if (_force)
            {
                m_op_camera.transform.position = _transform.position;
                m_op_camera.transform.rotation = _transform.rotation;
            }
            else
            {
                // Both "_Begin" nodes must be siblings of the target; _dir picks the target's own
                // begin node when true, or the previous node's when false.
                Transform _tb = _transform.parent.FindChild(m_current+"_Begin");
                Transform _tt = _transform.parent.FindChild(_name+"_Begin");
                if(_tb != null && _tt != null)
                {
                    if(_dir)
                    {
                        iTween.MoveTo(m_op_camera, iTween.Hash("position", _tt.position, "time", m_fade_time1, "islocal",false, "delay", m_delay_time, "easetype", m_fade_math1));
                        iTween.RotateTo(m_op_camera, iTween.Hash("rotation", _tt.rotation.eulerAngles, "time", m_fade_time1, "delay", m_delay_time, "easetype", m_fade_math1));
                    }
                    else
                    {
                        iTween.MoveTo(m_op_camera, iTween.Hash("position", _tb.position, "time", m_fade_time1, "islocal",false, "delay", m_delay_time, "easetype", m_fade_math1));
                        iTween.RotateTo(m_op_camera, iTween.Hash("rotation", _tb.rotation.eulerAngles, "time", m_fade_time1, "delay", m_delay_time, "easetype", m_fade_math1));
                    }
                    // The second leg starts when the first ends. With fade_time1 1, a delay of 0.5
                    // and fade_time2 1, the first leg runs from 0.5 to 1.5 seconds and the second
                    // from 1.5 to 2.5.
                    iTween.MoveTo(m_op_camera, iTween.Hash("position", _transform.position, "time", m_fade_time2, "islocal",false, "delay", m_fade_time1+m_delay_time, "easetype", m_fade_math2));
                    iTween.RotateTo(m_op_camera, iTween.Hash("rotation", _transform.rotation.eulerAngles, "time", m_fade_time2, "delay", m_fade_time1+m_delay_time, "easetype", m_fade_math2));
                }
                else
                {
                    // Without both begin nodes the camera makes a single tween to the target,
                    // lasting fade_time2 but using the first ease type.
                    iTween.MoveTo(m_op_camera, iTween.Hash("position", _transform.position, "time", m_fade_time2, "islocal", false, "delay", m_delay_time, "easetype", m_fade_math1));
                    iTween.RotateTo(m_op_camera, iTween.Hash("rotation", _transform.rotation.eulerAngles, "time", m_fade_time2, "delay", m_delay_time, "easetype", m_fade_math1)); 
                }
            }
        }
        // Recorded even when the camera snapped, so the next tween starts from this node's begin
        // point.
        m_current = _name;
    }
}
