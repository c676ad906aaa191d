/*
 * Gathers every map marker in the scene at Awake, hides the spawn points, sorts them by index and
 * splits them into left and right halves. When no GameLogical exists, Start builds a standalone
 * test fight with one hero and starts God. GetMap turns the gathered markers into an R3Map for a
 * play level. Awake must run before GetMap because it fills the arrays that GetMap reads.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// 地图编辑的时候使用的全局信息,可以开关特效之类
/// </summary>
public class MapEditInfo : MonoBehaviour
{
	#region 地图配置信息
	public string Bgm;
	/// <summary>
	/// Awake appends to this list without clearing it.
	/// </summary>
	[HideInInspector] public List<MmBornPos> born_pos_list;
	public List<MmBornPos> LeftBornPosList;
	public List<MmBornPos> RightBornPosList;
	[HideInInspector] public MmProp[] prop_list;
	[HideInInspector] public MmArea[] area_list;
	[HideInInspector] public MmLogicArea[] logic_area_list;
	[HideInInspector] public MmStaticWall[] static_wall_list;
	[HideInInspector] public MmSound[] sound_list;
	[HideInInspector] public MmTriger[] triger_list;
	private MainCamera m_mc;
    private ClientSprite m_self;
	private WaypointsHolder m_holder;
	
	#endregion
	
	/// <summary>
	/// These values feed the test hero's attribute rows in Start.
	/// </summary>
	public int DebugNaiLi = 3000;
	public int DebugPhyAttack = 300;
	/// <summary>
	/// Comparison for List.Sort that orders spawn points by ascending index. Equal indices compare
	/// as equal, and List.Sort is unstable, so their relative order is not fixed.
	/// </summary>
	private static int _compass_bpos( MmBornPos _left, MmBornPos _right )
	{
		if( _left.index < _right.index  )
		{ return -1; }
		if( _left.index > _right.index )
		{ return 1; }
		return 0;
	}
	
	/// <summary>
	/// Same ordering by id, so GetMap returns areas in ascending id order.
	/// </summary>
	private static int _compass_area(R3Area  _left, R3Area _right)
	{
		if( _left.id < _right.id )
		{ return -1; }
		if( _left.id > _right.id )
		{ return 1; }
		return 0;
	}
	
	private void Awake() {
		// FindObjectsOfType returns only active objects, so markers that are inactive at this
		// point are not collected.
		MmBornPos[] born_pos_list = FindObjectsOfType<MmBornPos>();
		sound_list = GameObject.FindObjectsOfType<MmSound> ();
		area_list = GameObject.FindObjectsOfType<MmArea> ();
		prop_list = GameObject.FindObjectsOfType<MmProp> ();
		logic_area_list = GameObject.FindObjectsOfType<MmLogicArea>();
		static_wall_list = GameObject.FindObjectsOfType<MmStaticWall>();
		triger_list = GameObject.FindObjectsOfType<MmTriger> ();

		for (int i = 0; i < born_pos_list.Length; i++) {
			born_pos_list[i].gameObject.SetActive( false );
			this.born_pos_list.Add( born_pos_list[i]);
		}
		this.born_pos_list.Sort( _compass_bpos ); 
		// Example: with 5 sorted points, index is 2, so the two lowest indices go left and the
		// other three go right; an odd count gives the extra point to the right.
		int index = this.born_pos_list.Count/2;
		for(int i = 0; i<this.born_pos_list.Count;i++)
		{
			if( i < index )
			{
				LeftBornPosList.Add( this.born_pos_list[i]);
			}else{
				RightBornPosList.Add( this.born_pos_list[i]);
			}
			
		}
	}
	
	/// <summary>
	/// 测试战斗
	/// </summary>
	private void Start() {
		// The test setup runs only when no GameLogical is present.
		if( FindObjectOfType<GameLogical>() == null )
		{
			if(Application.isEditor)
			{
                // The DataMaker refresh happens only inside the editor.
                DataMaker tempData = new DataMaker();
                tempData.TryRefresh();
			}
			
			SyncDef.Init();
			StaticDatar.GetSingle().Init(null);
			
			Single<RiskState>.Instance.CurrentStageID = 101;
			Single<FightState>.Instance.LeftPlayerId = R3Def.mc_left_id_begin;
			Single<FightState>.Instance.RightPlayerId = R3Def.mc_right_id_begin;
			
			int nclass = 4;
			List<List<int>> attribute = new List<List<int>>();
			// Builds one two-element row of zeros for each AttType from MAIN_ATT up to END, so row
			// i belongs to MAIN_ATT plus i. The writes to rows 6, 10 and 1 need at least 11 such
			// types, or they throw.
			for( AttType at = AttType.MAIN_ATT; at < AttType.END; at++ )
			{
				List<int> temp = new List<int>();
				temp.Add(0);
				temp.Add(0);
				attribute.Add( temp );
			}
			attribute[6][0] = DebugPhyAttack;
			attribute[10][0] = 9500;
			attribute[1][0] = DebugNaiLi;
			// Looks up the hero class with key 4; a missing key throws KeyNotFoundException.
			R3HeroInfo _hero_info = new R3HeroInfo(string.Empty, StaticDatar.GetSingle().m_NClass_dic[nclass], attribute);
			_hero_info.level = 30;
			_hero_info.name = "TestHero";
			_hero_info.m_type = SpriteType.SELF;
			// The hero takes the first left id, and the counter then moves past it so the next
			// left id is free.
			_hero_info.id = Single<FightState>.Instance.LeftPlayerId;
			Single<FightState>.Instance.LeftPlayerId++;
			
			Single<FightState>.Instance.starList = new List<int>();
            Single<FightState>.Instance.starList.Add(30);
            Single<FightState>.Instance.starList.Add(60);
		    Single<FightState>.Instance.starList.Add(90);
			
			Single<FightState>.Instance.LeftHeroList = new List<R3HeroInfo>();
			Single<FightState>.Instance.LeftHeroList.Add(_hero_info);

			ResMgr.GetSingle().GetUnitGlobal("UI Root");
			GameObject gameMain = ResMgr.GetSingle().GetUnitGlobal("GameMain");
			// GameMain is placed at the world origin.
			gameMain.transform.position = Vector3.zero; 
			GameObject fightMgr = ResMgr.GetSingle().GetUnitGlobal("FightMgr");
			ResMgr.GetSingle().GetUnitGlobal("MainCamera");
			
			UICamera ui_camera = FindObjectOfType<UICamera>();
			if (ui_camera != null)
			{
				// FightMgr goes under MainPanel if the camera has one, otherwise under the camera
				// itself. Its scale is reset to one under the new parent. Without a UICamera it
				// stays unparented.
				Transform parent_panel = ui_camera.transform.Find("MainPanel");
				if (parent_panel == null)
				{
					fightMgr.transform.parent = ui_camera.transform;
				}
				else
				{
					fightMgr.transform.parent = parent_panel;
				}
				fightMgr.transform.localScale = Vector3.one;
			}
			
			// SoundMgr is added to this map object itself.
			gameObject.AddComponent<SoundMgr>();
			
			
			Single<GameCore.UIHandler>.Instance.ShowPage("FightPage");
			
			
			// Begin must come before Go, which starts from the current server time.
			God.GetSingle().Begin();
			God.GetSingle().Go(FightServerTimer.Now);
		}
	}
	
	
	private void Update() {
		if( m_mc != null )
		{
			m_self.Update(Time.deltaTime);
		
		}
	}
	
	public void Init( int mapInfo )
	{
	}
	
	public R3Map GetMap(int _play_level)
	{
		R3Map _map_data = new R3Map();
		_map_data.area_list = new List<R3Area>();
		for( int i = 0; i < area_list.Length; i++ )
		{
			// Each area is built with its id, the play level and the shared static walls.
			_map_data.area_list.Add( new R3Area( area_list[i], area_list[i].id, _play_level, static_wall_list ) );
		}
		_map_data.area_list.Sort( _compass_area );
		_map_data.prop_list = new List<CoreProp>();
		for( int i = 0; i < prop_list.Length; i++ )
		{
			// Props for which MakeCoreProp returns null are skipped, so the index passed is the
			// position in prop_list, not in the result list.
			CoreProp _prop = CoreProp.MakeCoreProp( prop_list[i], i);
			if( _prop != null )
			{
				_map_data.prop_list.Add( _prop );
			}
		}
		//wave node
		List<int> wave_node_num = new List<int>();
		// wave_num counts distinct wave_id values across every area's sprites. Example: waves 1,
		// 1, 2 in one area and 2, 3 in another give 3.
		for( int i = 0; i < _map_data.area_list.Count; i++ )
		{
			for( int j = 0; j < _map_data.area_list[i].sprite_list.Count; j++ )
			{
				if( !wave_node_num.Contains( _map_data.area_list[i].sprite_list[j].wave_id ) )
				{
					wave_node_num.Add(  _map_data.area_list[i].sprite_list[j].wave_id );
				}
			}
		}
		_map_data.wave_num = wave_node_num.Count;
		//static wall
		if( static_wall_list != null && static_wall_list.Length > 0 )
		{
			_map_data.m_static_wall_list = new List<MmStaticWall>(); 
			for( int i = 0; i < static_wall_list.Length; i++ )
			{
				_map_data.m_static_wall_list.Add( static_wall_list[i] );
			}
		}
		//Path
		_map_data.path_list = new List<Vector3>(); 
		// Only the first MapPath found is used, and null entries are skipped, so path_list can be
		// shorter than PathList.
		MapPath mapPath = FindObjectOfType<MapPath>();
		if(mapPath != null){
			for( int i = 0; i < mapPath.PathList.Length; i++ )
			{
				if( mapPath.PathList[i] != null)
				{
					_map_data.path_list.Add(mapPath.PathList[i].transform.position);
				}
			}
		}
		//trigers
		_map_data.triger_list = new List<R3Triger>();
		// triger_list is filled in Awake, so GetMap relies on Awake having run.
		for( int i = 0; i < triger_list.Length; i++ )
		{
			_map_data.triger_list.Add(new R3Triger( triger_list[i]) );
		}
		
		return _map_data;
	}
	
	public void Bound(List<ClientSprite> _cs_list)
	{
	
	}
}
