/*
 * Drives the main camera. Each CameraMode maps to a pose taken either from a named CameraConfig
 * transform or from offsets relative to a target, and SetInfo and SetMode snap or tween there with
 * iTween. Fight mode hands control to a CameraFightLogic that Update ticks every frame. The class
 * also caches named poses, counts render on/off requests, toggles blur, and plays the win
 * animation, rain and a scene effect that LateUpdate keeps on the camera. CameraInfo holds one
 * cached pose, and DRandomer is a singleton that hands out values from a text resource in a fixed
 * cycle, so results repeat for a given seed.
 */
using UnityEngine;
using System.Collections.Generic;
using ResourceLoad;

public class CameraInfo
{
    public Vector3 cachePos = Vector3.zero;
    public Quaternion cacheRotation = Quaternion.identity;
}
public class MainCamera : MonoBehaviour 
{
    public Blur mBlur;
    public PlayerOutLine playerOutline;
    public GyroControl gyroControl;
    public Camera bgcamera;
    public bool mDebugMode;
	/// <summary>
	/// Gyro-driven movement is disabled at startup when a GyroControl is assigned.
	/// </summary>
	void Awake()
	{
		if (null!=gyroControl)
		{
			gyroControl.enabled = false;
		}
	}
	
	/// <summary>
	/// True when the blur component is enabled.
	/// </summary>
	public bool IsOpen()
	{
		bool isOpen = true;
		return mBlur.enabled==isOpen;
	}
	
	public void OpenBlur(int ds = 1, int bs = 3, int bi=4)
    {
        mBlur.enabled = true;
        mBlur.downsample = ds;
        mBlur.blurSize = bs;
        mBlur.blurIterations = bi;
	}
	
	public void CloseBlur()
	{
		mBlur.enabled = false;
	}
	
	/// <summary>
	/// Named world poses saved by CacheCamera; after ClearCache, SetCameraByCache falls back to a
	/// fixed pose.
	/// </summary>
	Dictionary<string, CameraInfo> caches = new Dictionary<string, CameraInfo>();

	string LastCacheKey= string.Empty;
	
	public void ClearCache()
	{
		caches.Clear();
	}
	
	static MainCamera m_single = null;
	public static MainCamera GetSingle()
	{
		if(m_single == null)
			m_single = GameObject.FindObjectOfType(typeof(MainCamera)) as MainCamera;
		
		return m_single;
	}

	
	/// <summary>
	/// Net count of SwitchRender calls, never left below zero.
	/// </summary>
	int m_render_life = 0;
	
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Runs after the frame's Update calls, so the scene effect set by PlaySceneFx sits at the
	/// camera's final pose for the frame.
	/// </summary>
	void LateUpdate()
	{
		if(m_fx_go!=null)
		{
			m_fx_go.transform.position = mCamera.transform.position;
			m_fx_go.transform.rotation = mCamera.transform.rotation;
		}
	}
	
	public void OffsetUpdate()
	{	
	}
	// Update is called once per frame
	void Update () {
		// While the win countdown runs, the camera copies the win animation's pose each frame; on
		// the frame it expires, the camera is left where it was.
		if(m_win_tick > 0)
		{
			m_win_tick -= Time.deltaTime;
			if(m_win_tick <= 0)
			{
				m_win_tick = -1;
				
			}	
			else
			{
				mCamera.transform.position = WinAni.transform.position;
				mCamera.transform.rotation = WinAni.transform.rotation;
			}
		}
		
		// Fight logic is not ticked in the two first-battle modes, even when it exists.
		if(m_fight_logic != null && m_mode != CameraMode.FIRSTBATTLE_SUMMORIZE && m_mode != CameraMode.FIRSTBATTLE_CHANGE_EQUIP)
			m_fight_logic.Update();
	}
	
	
	/// <summary>
	/// A null target clears the previous one, so relative modes then leave the camera in place.
	/// </summary>
	public void SetInfo(GameObject _target, CameraMode _mode, object _magic_obj = null, bool hold = false, float t=1.0f)
	{
		if(_target != null)
        {
            m_target = _target.transform;
        }
		else
			m_target = null;
		
		SetMode(_mode, _magic_obj, hold, t);
	}


	public void SetDummy()
	{
		m_mode = CameraMode.DUMMY;
	}
	/// <summary>
	/// ResetCamera first drops the fight logic and stops tweens, so a new CameraFightLogic is built
	/// each time FIGHT is entered.
	/// </summary>
	void SetMode(CameraMode _mode, object _magic_obj = null, bool force = false, float t = 1.0f)
	{
		ResetCamera();
		
		bool force2 = true;
		// The switch reads the previous mode. Leaving one of these modes tweens to the new pose,
		// and leaving any other mode snaps. Example: LOBBY to BAG tweens over t unless force is
		// set, while JJC to LOBBY snaps.
		switch(m_mode)
		{
		case CameraMode.CREATE:
		case CameraMode.BAG:
		case CameraMode.UNION:
		case CameraMode.LOBBY:
		case CameraMode.FIGHT:
		case CameraMode.CLUB_PRAY:
            case CameraMode.MALL:
		case CameraMode.BLACK_MALL:
			case CameraMode.ClUB_MALL:
			case CameraMode.CLUB_FUBEN:
			case CameraMode.CLUB_TASK:
		case CameraMode.LOGIN:
			force2 = false;
			break;
		}
		
		
		
		if (_mode == CameraMode.FIGHT)
		{			
			if(m_fight_logic == null)
            {
				m_fight_logic = new CameraFightLogic(transform, mCamera.transform, mBaseNode, mSkillNode);
			}
			
			m_fight_logic.Enter(m_target, _magic_obj as WaypointsHolder);

			m_mode = _mode;

			// Fight returns here before Refresh, so its pose comes from the fight logic and not
			// from GetTargetTrans.
			SetFieldOfView(m_mode);
			
			return;
		}
		
		// Leaving fight also releases the scene effect and zeroes the camera's local offset.
		if(m_mode == CameraMode.FIGHT)
        {
			LeaveFight(true);
			
			mCamera.transform.localPosition = Vector3.zero;
			mCamera.transform.localRotation = Quaternion.identity;
		}
		
		m_mode = _mode;
		Refresh(force2||force, t);
		
	}
	
	public void LeaveFight(bool _release_fx = true)
	{
		if(m_fight_logic != null)
		{
			m_fight_logic.Leave();
			m_fight_logic = null;
		}

		if(m_fx_go != null&&_release_fx)
		{
			Debug.Log("Release fx");
			ResMgr.GetSingle().ReleaseFx(m_fx_go);
			m_fx_go = null;
		}
	}
	
	/// <summary>
	/// A forced refresh removes running iTweens first so they cannot pull the camera away from the
	/// snapped pose.
	/// </summary>
	void Refresh(bool _force, float t =1.0f)
	{
		if(_force)
		{
			iTween[] _anim_list = Go.GetComponents<iTween>();
			for(int i = 0; i < _anim_list.Length; i++)
				Destroy(_anim_list[i]);
		}
		
		SetFieldOfView(m_mode);
		
		if(isRelative(m_mode))
        {
			// Relative modes need a target; with none, the camera stays put.
			if(m_target == null)
				return;
			Debug.Log("isRelative true"  );
			Vector3 equation = GetRelativePos(m_mode);
			Vector3 lookEquation = GetLookPos(m_mode);

			// Offsets are in the target's own axes: x right, y up, z forward. Example: a target at
			// the origin facing +z with offset (0, 2, -3) puts the camera at (0, 2, -3), two up
			// and three behind.
			Vector3 _final_pos = m_target.position + m_target.right * equation.x + m_target.up * equation.y + m_target.forward * equation.z;


			Vector3 _final_look = m_target.position + m_target.right * lookEquation.x + m_target.up * lookEquation.y + m_target.forward * lookEquation.z;
			// The camera looks from the offset point toward the look point, both measured from the
			// target.
			Vector3 _dir_vec = _final_look - _final_pos;
			_dir_vec.Normalize();
			if(_force)
			{
				
				MainTransform.position = _final_pos;
				MainTransform.rotation = Quaternion.LookRotation(_dir_vec);
			}
			else
			{
				iTween.MoveTo(Go, iTween.Hash("position" , _final_pos, "time", t, "islocal", false, "delay", 0, "easetype", "easeOutCubic"));
				iTween.RotateTo(Go, iTween.Hash("rotation" , Quaternion.LookRotation(_dir_vec).eulerAngles, "time", t, "delay", 0, "easetype", "easeOutCubic"));
			}
		}
		else
		{
			Transform _t = GetTargetTrans(m_mode);
			if(_t == null)
				return;
			
			// The config transform's local position is an offset from the target, or a world
			// position when there is no target; its local rotation is used as the world rotation.
			Vector3 _final_pos = _t.localPosition;
			if(m_target != null)
				_final_pos += m_target.position;
			Vector3 _final_rot = _t.localRotation.eulerAngles;
		
			if(_force)
			{
				MainTransform.position = _final_pos;
				MainTransform.rotation = Quaternion.Euler(_final_rot);
			}
			else
			{
				iTween.MoveTo(Go, iTween.Hash("position" , _final_pos, "time", t, "islocal", false, "delay", 0, "easetype", "easeOutCubic"));
				iTween.RotateTo(Go, iTween.Hash("rotation" , _final_rot, "time", t, "delay", 0, "easetype", "easeOutCubic"));
			}
		}
	}
	
	public void ResetCamera()
	{
		LeaveFight(false);
		
		// If tweens were running, this snaps to the current mode's pose through Refresh(true)
		// before the local reset below.
		ClearCameraAnim();
		
		mCameraTransform.localPosition = Vector3.zero;
		mCameraTransform.localRotation = Quaternion.identity;
		mCameraTransform.localScale = Vector3.zero;
		mCamera.fieldOfView = 60;
		
		// Zeroing the render count does not change whether the cameras are enabled.
		m_render_life = 0;
		// Setting 0 stops the win-pose copying in Update, which runs only while the value is
		// positive.
		m_win_tick = 0;
	}
	
	/// <summary>
	/// Saves the current world pose under key, overwriting any earlier pose.
	/// </summary>
	public void CacheCamera(string key = "MainPage")
    {
		LastCacheKey = key;
		
		if(!caches.ContainsKey(key))
        {
            caches[key] = new CameraInfo();
        }
		
		caches[key].cachePos = MainTransform.position;
		caches[key].cacheRotation = MainTransform.rotation;
    }
	public void SetCameraByCache(string key = "MainPage")
    {
		ResetCamera();
		
		if(caches.ContainsKey(key))
    	{
       	 MainTransform.position = caches[key].cachePos;
       		MainTransform.rotation = caches[key].cacheRotation;
    	}
		else
		{
			// Pose used when nothing is cached under the key.
			MainTransform.position = new Vector3(-13, 4.5f, -2);
			MainTransform.rotation = Quaternion.Euler(new Vector3(35, 67, 0));
		}
	}
	public void SetCameraByLastCache()
	{
	}
	
	public void ClearCameraAnim()
	{
		iTween[] _anim_list = gameObject.GetComponents<iTween>();
		// Nothing else happens when no tween is running.
		if(_anim_list.Length == 0)
			return;
		for(int i = _anim_list.Length-1; i >= 0; i--)
			Destroy(_anim_list[i]);
		
		Refresh(true);
	}
	
	public CameraFightLogic GetFightLogic()
	{
		return m_fight_logic;	
	}
	
	public Transform GetTarget()
	{
		return m_target;	
	}
	
	Transform mTransform;
	public Transform MainTransform
    {
		get
        {
			if(mTransform == null)
				mTransform = transform;
			return mTransform;
		}
	}
	
	GameObject go;
	public GameObject Go
    {
		get
        {
			if(go == null)
				go = gameObject;
			return go;
		}
	}
	
	public Camera mCamera;
	public Transform mCameraTransform;
	public Transform mBaseNode;
	public Transform mSkillNode;
	
	Transform m_target;
	
	CameraMode m_mode;
	
	public Vector3[] m_relative_pos_list;
	public Vector3[] m_look_list;
    /// <summary>
    /// Maps each configured mode to a named CameraConfig transform, and CLUB_PRAY picks between two
    /// names by GameCore.Config.isBaseOnHeight. Modes not listed give null, and Refresh then leaves
    /// the camera alone.
    /// </summary>
    public Transform GetTargetTrans(CameraMode mode)
    {
	    	switch(mode) {
			case CameraMode.LOBBY:
				return CameraConfig.Instance.GetCameraInfo("hall_role");
            case CameraMode.UNION:
                {
					return CameraConfig.Instance.GetCameraInfo("gc_zhucheng");
				}
            case CameraMode.CLUB_PRAY:
				{
					if(GameCore.Config.isBaseOnHeight)
						return CameraConfig.Instance.GetCameraInfo("gc_qifu");
					else{
						return CameraConfig.Instance.GetCameraInfo("gc_qifu2");
					}
					}
			case CameraMode.MALL:
				return CameraConfig.Instance.GetCameraInfo("shop");
			case CameraMode.CLUB_FUBEN:
				return CameraConfig.Instance.GetCameraInfo("gc_dixiacheng");
			case CameraMode.ClUB_MALL:
				return CameraConfig.Instance.GetCameraInfo("gc_shangcheng");
			case CameraMode.BLACK_MALL:
				return CameraConfig.Instance.GetCameraInfo("black_shop");
			case CameraMode.CLUB_TASK:
				return CameraConfig.Instance.GetCameraInfo("gc_renwu");
			case CameraMode.CREATE:
				return CameraConfig.Instance.GetCameraInfo("create");
			case CameraMode.JJC:
				return CameraConfig.Instance.GetCameraInfo("jjc");
			case CameraMode.JDC:
				return CameraConfig.Instance.GetCameraInfo("jdc");
			case CameraMode.ZC_SHOP:
				return CameraConfig.Instance.GetCameraInfo("zc_shop");
			case CameraMode.ZSD_SHOP:
				return CameraConfig.Instance.GetCameraInfo("zsd_shop");
			case CameraMode.ZSD	:
				return CameraConfig.Instance.GetCameraInfo("zsd");
			case CameraMode.ZHAN_CHANG:
				return CameraConfig.Instance.GetCameraInfo("5v5");
			case CameraMode.LOGIN:
				return CameraConfig.Instance.GetCameraInfo("login");
			case CameraMode.JJC_SHOP:
				return CameraConfig.Instance.GetCameraInfo("jjc_shop");
			case CameraMode.BAOKU:
				return CameraConfig.Instance.GetCameraInfo("baoku");
			case CameraMode.FIGHT:
				return CameraConfig.Instance.GetCameraInfo("fight");
			case CameraMode.FIRSTBATTLE_SUMMORIZE:
				return CameraConfig.Instance.GetCameraInfo("first_summorize_start");
			case CameraMode.FIRSTBATTLE_CHANGE_EQUIP:
				return CameraConfig.Instance.GetCameraInfo("first_summorize_change_equip");
            default:
                return null;
        }
    }
    
    /// <summary>
    /// The listed modes get a 45 degree field of view; all others, including the two named ahead of
    /// default, get 60.
    /// </summary>
    public void SetFieldOfView(CameraMode mode)
    {
        switch(mode) {
        case CameraMode.CREATE:
        case CameraMode.UNION:
        case CameraMode.CLUB_PRAY:
		case CameraMode.ClUB_MALL:
		case CameraMode.CLUB_FUBEN:
		case CameraMode.CLUB_TASK:
        case CameraMode.ZHAN_CHANG:
			case CameraMode.LOGIN:
            mCamera.fieldOfView = 45;
            break;
		case CameraMode.JJC_SHOP:
		case CameraMode.BAOKU:
        default:
            mCamera.fieldOfView = 60;
            break;
        }
    }
	
	CameraFightLogic m_fight_logic;

    void OnGUI()
    {
        if (mDebugMode && Application.isEditor)
        {
            GUI.Label(new Rect(0, 300, 300, 30), "摄像机调试功能开启中");
        }
    }
	
	/// <summary>
	/// Modes whose pose is an offset from the target rather than a config transform.
	/// </summary>
	public bool isRelative(CameraMode mode)
	{
		switch(mode) {
			case CameraMode.BAG:
			case CameraMode.FIGHT_OVER:
			case CameraMode.FIRSTBATTLE_CHANGE_EQUIP:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Shares its index map with GetLookPos: BAG uses 2 with isBaseOnHeight and 0 without,
	/// FIGHT_OVER uses 1, FIRSTBATTLE_CHANGE_EQUIP uses 3. Both arrays need at least four entries
	/// for these modes.
	/// </summary>
	public Vector3 GetRelativePos(CameraMode mode)
	{
			switch(mode)
            {
			  case CameraMode.BAG:
				if(GameCore.Config.isBaseOnHeight)
							return m_relative_pos_list[2];
						else
							return m_relative_pos_list[0];
				case CameraMode.FIGHT_OVER:
					return m_relative_pos_list[1];
				case CameraMode.FIRSTBATTLE_CHANGE_EQUIP:
					return m_relative_pos_list[3];
				default:
					return Vector3.zero;
        	}
	}
	
	public Vector3 GetLookPos(CameraMode mode)
	{
		switch(mode)
        	{
			  case CameraMode.BAG:
				if(GameCore.Config.isBaseOnHeight)
							return m_look_list[2];
						else
							return m_look_list[0];
			case CameraMode.FIGHT_OVER:
				return m_look_list[1];
			case CameraMode.FIRSTBATTLE_CHANGE_EQUIP:
				return m_look_list[3];
			default:
				return Vector3.zero;
        	}
	}
	
	
	#region 播放特效
	GameObject WinAniRoot;
	Animation WinAni;
	float m_win_tick = -1f;
	/// <summary>
	/// The animation is the entry at the player's Occupation minus one, so Occupation is treated as
	/// starting at 1.
	/// </summary>
	public void PlayWinCamera(GameObject _self)
	{
		LeaveFight();
        Single<PrefabHandler>.Instance.LoadPrefab("Clip/GameWinAni", delegate( GameObject go )
        {
            go.SetActive( false );
            WinAniRoot = go.GetComponent<GameWinAni>().WinAniList[(int)GameCore.GameInfo.UserInfo.Occupation - 1];
        } );

        WinAni = WinAniRoot.GetComponentInChildren<Animation>();
		WinAniRoot.transform.position = _self.transform.position;
		WinAniRoot.transform.rotation = _self.transform.rotation;
		WinAni.Play();
		// Update copies the animated pose onto the camera for one clip length.
		m_win_tick = WinAni.clip.length;
        mCamera.fieldOfView = 50;
		
		// Also turns off rain and releases the scene effect.
		StopRain();
		ReleaseSceneFx();
	}
    
	public GameObject m_rain_fx;
    /// <summary>
    /// The loaded rain is parented to the camera at zero local offset, so it moves with the camera.
    /// </summary>
    public void DropRain()
    {
        Single<PrefabHandler>.Instance.LoadPrefab( "Prefabs/Others/Scene_rain", delegate(GameObject go)
        {
            m_rain_fx = go;
            Transform t = go.transform;
            t.parent = MainCamera.GetSingle().MainTransform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
        } );

 		if (m_rain_fx != null)
 			m_rain_fx.SetActive(true);

        // Rain music passes argument 2, the same value StopRain passes to stop_bgm.
        SoundMgr.GetSingle().play_bgm("scene_rain", 2);
    }

	/// <summary>
	/// The rain object is only hidden, not released, so DropRain can show it again.
	/// </summary>
	public void StopRain()
	{
        if (m_rain_fx != null)
            m_rain_fx.SetActive(false);

        SoundMgr.GetSingle().stop_bgm(2);
	}
	
	GameObject m_fx_go;
	public void ReleaseSceneFx()
	{
		if(m_fx_go != null)
		{
			Debug.Log("Release fx");
			ResMgr.GetSingle().ReleaseFx(m_fx_go);
			m_fx_go = null;
		}
	}
	
	/// <summary>
	/// Only one scene effect is held at a time: the previous one is released before the new one is
	/// fetched from the scene-effects folder.
	/// </summary>
	public void PlaySceneFx(string _fx)
	{
		if(m_fx_go != null)
		{
			Debug.Log("Release fx");
			ResMgr.GetSingle().ReleaseFx(m_fx_go);
		}
		
		m_fx_go = ResMgr.GetSingle().GetFx(_fx, "Prefab_Skill_Effects/Scene_Effects/");
		// It is parented under AvatarBank, while LateUpdate copies the camera pose onto it each
		// frame.
		m_fx_go.transform.parent = AvatarBank.GetSingle().transform;
		m_fx_go.transform.localScale = Vector3.one;
		Debug.Log(m_fx_go.name, m_fx_go);
		
		//特效位置随着摄像机变化
		
	}
	#endregion
	
	/// <summary>
	/// Counted requests: each on adds one and each off subtracts one, clamped at zero. Example:
	/// from 0, an off gives -1, which is clamped to 0 and disables both cameras; a single on then
	/// gives 1 and enables them. Because of the clamp, extra offs are not remembered.
	/// </summary>
	public void SwitchRender(bool _r)
	{
		if(_r)
		{
			m_render_life++;
			if(m_render_life > 0)
			{
				mCamera.enabled = true;
				this.bgcamera.enabled = true;
			}
			
		}
		else
		{
			m_render_life--;
			if(m_render_life <= 0)
			{
				m_render_life = 0;
				mCamera.enabled = false;
				this.bgcamera.enabled = false;
			}			
		}
	}
	
}




/// <summary>
/// 伪随机函数，需要弹道轨迹受到进攻者动画的影响，所以弹道轨迹设计为伪随机，弹道的伪随机函数为
/// </summary>
public class DRandomer
{
    /// <summary>
    /// Values parsed from the text resource, in file order.
    /// </summary>
    List<float> m_value_list;
	int m_index;
	private DRandomer()
	{
		if(m_value_list == null)
		{
			m_value_list = new List<float>();
			// Blank lines are skipped; every other line must parse as a float in the invariant
			// culture.
			TextAsset  rl = Resources.Load("LocalConfig/Random") as TextAsset;
			
			string[] _re = rl.text.Split('\n');
			
			for(int i = 0; i < _re.Length; i++)
				if(_re[i].Trim().Length > 0)
					m_value_list.Add(float.Parse(_re[i].Trim(), System.Globalization.CultureInfo.InvariantCulture));
		}
	}
	
    static DRandomer m_single = null;
    /// <summary>
    /// Created on first use, so the resource is read only once.
    /// </summary>
    public static DRandomer Single()
    {
        if (m_single == null)
            m_single = new DRandomer();
        return m_single;
    }
	
	/// <summary>
	/// Saving this index and restoring it with SetIndex replays the same sequence from that point.
	/// </summary>
	public int GetIndex()
	{
		return m_index;
	}
    public void SetIndex(int _index)
    {
        m_index = _index;
    }
	
	/// <summary>
	/// A negative seed uses its absolute value, and the index is the seed modulo the count.
	/// Example: seed -7 with 5 values gives index 2.
	/// </summary>
	public void SetSeed(int _seed)
	{
		if(_seed < 0)
			_seed = -_seed;
		
		m_index = _seed % m_value_list.Count;
	}

	/// <summary>
	/// Scales the next value into the range: Range(10, 20) with value 0.25 gives 12.5.
	/// </summary>
	public float Range(float _min, float _max)
    {
        float _dis = _max - _min;
        return _min + _dis * Value();
    }

	/// <summary>
	/// The cast truncates toward zero: Range(2, 5) with value 0.5 gives 3.5, returned as 3.
	/// </summary>
	public int Range(int _min, int _max)
	{
		float _dis = _max - _min;
		return ((int)(_min + _dis *Value()));
	}
	
    /// <summary>
    /// The index advances before reading and wraps to 0 on reaching Count - 1. Example: with 5
    /// values, starting from index 0, calls return entries 1, 2, 3, 0, 1.
    /// </summary>
    public float Value()
    {
        m_index++;
        if (m_index >= m_value_list.Count - 1)
            m_index = 0;
        return m_value_list[m_index];
    }
}
