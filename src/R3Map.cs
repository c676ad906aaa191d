/*
 * Draws debug outlines with immediate-mode GL, averages the frame rate, and runs map logic for
 * areas, triggers, path progress and ballistic flight. R3Map owns the areas and triggers, and its
 * BoundInfo must run before Update because both read the bound sprite list. Each R3Map.Update
 * ticks every area and trigger, and these append IAction objects to a shared list. An area goes
 * from DUMMY to ACTIVE when a live team sprite enters its radius, and from ACTIVE to DEAD when its
 * life drops to zero. In socket fights only the master makes these changes and sends them. PhyMath
 * builds DynCollInitStruct launch data from a pitch angle and a target, and plerp samples a
 * position along that arc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Draws a sector outline in the local XZ plane, with its apex at the origin and the sector centred
/// on local +Z, because angle 0 gives x = sin 0 = 0 and z = cos 0 = 1.
/// </summary>
public class GlShanXing2D : GlBase{
    private const float mc_rad_indev_num = 36f;

    private float m_radius;
    private float m_rad;
    private int   m_num;
    private float m_begin_rad;
    private float m_end_rad;

    /// <summary>
    /// Sets the spacing between arc vertices, so a 90 degree sector is drawn with 9 steps.
    /// </summary>
    private float m_rad_unit = 0.17453294f;  // Mathf.PI/18f;
    public GlShanXing2D(float _radius, float _deg){
        SetInfo(_radius,_deg);
    }

    /// <summary>
    /// Splits the angle evenly on both sides of +Z. Example: 45 degrees gives 0.785 rad and m_num =
    /// ceil(0.785 / 0.1745) = ceil(4.5) = 5. The loop then emits arc points at -22.5, -12.5, -2.5,
    /// 7.5 and 17.5 degrees, and the closing point at 22.5. Call it again after any change to the
    /// radius or angle, since m_num is only recomputed here.
    /// </summary>
    public void SetInfo(float _radius, float _deg){
        m_radius    = _radius;
        m_rad       = _deg * Mathf.Deg2Rad;
        m_begin_rad = -m_rad * 0.5f;
        m_end_rad   = m_rad * 0.5f;
        m_num       = Mathf.CeilToInt(m_rad / m_rad_unit);
    }
    public override void Render(){
        GL.PushMatrix();
        // GL.LINES joins vertices in pairs. The apex pairs with the first arc point, each arc
        // point is sent twice so that it ends one segment and starts the next, and the last edge
        // point pairs with the apex. That makes 2 * m_num + 4 vertices, always an even count.
        GL.Begin(GL.LINES);
        GL.Color(m_color);
        var mat         = Matrix4x4.identity;
        // The vertices are built in local space, and this matrix places them at m_pos with
        // rotation m_rot.
        mat.SetTRS(m_pos, m_rot, Vector3.one);
        GL.MultMatrix(mat);
        Vector3 firstPoint = Vector3.zero;
        GL.Vertex(firstPoint);
        for(int i=0;i<m_num;i++){
            Vector3 nVec        = new Vector3();
            nVec.x              = Mathf.Sin(m_rad_unit * i + m_begin_rad)*m_radius;
            nVec.z              = Mathf.Cos(m_rad_unit * i + m_begin_rad)*m_radius;
            GL.Vertex(nVec);
            GL.Vertex(nVec);
        }

        // The loop's last step can stop short of the edge, as in the 45 degree example, so the
        // edge point at m_end_rad is added explicitly to reach the sector boundary.
        Vector3 lastPoint        = new Vector3();
        lastPoint.x              = Mathf.Sin(m_end_rad)*m_radius;
        lastPoint.z              = Mathf.Cos(m_end_rad)*m_radius;
        GL.Vertex(lastPoint);
        GL.Vertex(lastPoint);
        GL.Vertex(firstPoint);
        GL.End();
        GL.PopMatrix();	
    }
}
/// <summary>
/// Draws a ground circle under a sprite and moves it to the sprite's current position on every
/// Render.
/// </summary>
public class GlSprite : GlBase{
    private ClientSprite        m_cs;
    private GlGround2D          m_ground;
    public GlSprite(ClientSprite _cs){
        m_cs      = _cs;
        // The circle radius is read once from the sprite core, so a later change to that radius is
        // not reflected.
        m_ground = new GlGround2D(m_cs.GetCore().GetRadius());
    }
    public override void Render(){
        m_ground.SetPos(m_cs.GetPos());
        m_ground.Render();
    }
}
public class Leesaner : MonoBehaviour{
    /// <summary>
    /// 低FPS
    /// </summary>
    private const float mcLowFps = 20;
    /// <summary>
    /// 极差的FPS
    /// </summary>
    private const float mcPoorPfs = 10f;

    private static Leesaner _single = null;
    /// <summary>
    /// Looks the component up in the scene on first use and caches it. FindObjectOfType returns
    /// null when none exists, so callers can get null.
    /// </summary>
    public  static Leesaner GetSingle(){
        if(_single == null){
            _single = FindObjectOfType(typeof(Leesaner)) as Leesaner;
        }
        return _single;
    }


    

    float mUpdateInterval = 0.2f;
    /// <summary>
    /// The first average is taken after 0.5 seconds, and later ones every mUpdateInterval (0.2 s).
    /// </summary>
    float mTimeleft = 0.5f;
    float mAccum;
    float mFps = 30f;
    int mFrames;
    private string mFpsStr;


    public void Update () {
		
		// Add frame time
		mTimeleft -= Time.deltaTime;
		// Adds each frame's instantaneous rate, scaled by timeScale. Example: 10 frames of 0.02 s
		// at timeScale 1 add 500, and dividing by 10 frames gives 50 FPS.
		mAccum += Time.timeScale/Time.deltaTime;
		++mFrames;

		if(mTimeleft <= 0d){
			mFps = mAccum/mFrames;
			mFpsStr = "FPS:" + mFps.ToString("F2");
			mTimeleft = mUpdateInterval;
			mAccum = 0f;
			mFrames = 0;
		}
	}

	public void OnGUI(){

    }
    /// <summary>
    /// Until the first average is taken, mFps keeps its initial value of 30, so the state is GOOD.
    /// The bounds are strict: exactly 20 FPS counts as LOW and exactly 10 as POOR.
    /// </summary>
    public FpsState GetState(){
        if(mFps > mcLowFps){
            return FpsState.GOOD;
        }else if(mFps > mcPoorPfs){
            return FpsState.LOW;
        }else{
            return FpsState.POOR;
        }
    }   
}
public class R3Area{
    public  int             id;
    public  MmArea          m_raw_area;
    public  Vector3         pos;
    private float           radius;
    private MmArea.Status   m_status;
    public  List<R3HeroInfo> sprite_list;
    private List<CoreSprite> m_co_sprite_list;
    private CoreEngine      m_core;

    /// <summary>
    /// The area turns DEAD once this reaches zero or below. It changes only through UpdateLife, and
    /// the constructor overwrites it with the area's configured life.
    /// </summary>
    private int             m_life = 1;

    public int              m_wave_num = 1;
    /// <summary>
    /// Builds one AI-controlled enemy (team false) for each monster node, placed with the node's
    /// transform. Any static wall whose MonsterId matches the node becomes owned by that monster's
    /// info, which lets R3Map.SpriteDead fade the wall out later.
    /// </summary>
    public R3Area(MmArea _area, int _id, int _player_lv,MmStaticWall[] _staic_wall_list){
        m_raw_area  = _area;
        id          = _id;
        pos         = _area.transform.position;
        radius      = _area.radius;
        sprite_list = new List<R3HeroInfo>();
        for(int i=0;i<_area.monster_node_list.Length;i++){
            MmMonsterNode node = _area.monster_node_list[i].GetComponent<MmMonsterNode>();  
            if(!StaticDatar.G.m_Monster_dic.ContainsKey(node.id)){
                Debug.LogWarning("地图里不存在的怪物id:" + node.id);
                // An id missing from the table is replaced by the first entry's id. The node
                // itself is changed, so the wall match below uses the replacement id.
                node.id = StaticDatar.G.m_Monster_dic.ElementAt(0).id;
            }
            R3HeroInfo hi = new R3HeroInfo(node,_area.level,_player_lv);
            hi.ai_control = true;
            hi.team = false;
            hi.position = node.transform.position;
            hi.rotate = node.transform.rotation;
            sprite_list.Add(hi);
            if(_staic_wall_list != null){
                for(int j=0;j<_staic_wall_list.Length;j++){
                    if(_staic_wall_list[j].MonsterId == node.id){
                        _staic_wall_list[j].m_ower_info = hi;
                    }
                }
            }
        }
        m_life      = _area.life;
    }
    /// <summary>
    /// Bound must be called before this, because the DUMMY case reads m_co_sprite_list. In DEAD and
    /// any other status nothing happens.
    /// </summary>
    public void Update(float _dtime,List<IAction> _list){
        switch(m_status){
            case MmArea.Status.DUMMY:{
                for(int i=0;i<m_co_sprite_list.Count;i++){
                    CoreSprite cs = m_co_sprite_list[i];
                    // Only the first live team sprite found inside the radius triggers activation;
                    // the break below leaves the loop, not the switch. That sprite gets the area
                    // id even on a non-master client, which does not change state here and relies
                    // on SyncState instead.
                    if(cs.GetHp() > 0 && cs.GetTeam() && Vector3.Distance(cs.GetPos(),pos) <= radius){
                        cs.SetAreaId(id);
                        if(Single<FightState>.Instance.NeedSocket()){
                            if(Single<FightState>.Instance.isMaster){
                                ChangeState(MmArea.Status.ACTIVE,_list,true);
                                DmChangeAreaStatus dmDg = new DmChangeAreaStatus(id,MmArea.Status.ACTIVE);
                                OnlineMgr.GetSingle().SendKeyMsg(dmDg.GetMsg(),dmDg,false);                     
                            }
                        }else{
                            ChangeState(MmArea.Status.ACTIVE,_list,true);                            
                        }
                        break;
                    }
                }
            }break;
            case MmArea.Status.ACTIVE:{
                if(m_life <= 0){
                    // Once the life is used up this runs on every Update until the master changes
                    // state, because non-master clients leave the status at ACTIVE.
                    if(Single<FightState>.Instance.NeedSocket()){
                        if(Single<FightState>.Instance.isMaster){
                            ChangeState(MmArea.Status.DEAD,_list,true);
                            DmChangeAreaStatus dmDg = new DmChangeAreaStatus(id,MmArea.Status.DEAD);
                            OnlineMgr.GetSingle().SendKeyMsg(dmDg.GetMsg(),dmDg,false);                     
                        }
                    }else{
                        ChangeState(MmArea.Status.DEAD,_list,true);
                    }                    
                }
            }break;
            default:{

            }break;
        }
    }
    public void Bound(List<CoreSprite> _list, CoreEngine _core){
        m_co_sprite_list    = _list;
        m_core              = _core;
    }
    public void UpdateLife(int _add){
        m_life += _add;
    }
    /// <summary>
    /// Sets the status only. Unlike ChangeState, it queues no actions and schedules no spawns.
    /// </summary>
    public void SyncState(MmArea.Status _status){
        m_status = _status;
    }
    /// <summary>
    /// Entering ACTIVE queues a status-change action. In boss areas it also queues a boss-appear
    /// action for the first PLOT-born boss, then schedules every ENTER_AREA monster to be born
    /// after a delay. Entering DEAD only queues the status-change action.
    /// </summary>
    public void ChangeState(MmArea.Status _status, List<IAction> _list,bool _need_ani){
        m_status = _status;
        switch(m_status){
            case MmArea.Status.ACTIVE:{
                RaAreaStatusChange rasc = new RaAreaStatusChange(id,m_status,_need_ani);
                _list.Add(rasc);
                if(m_raw_area.atype == MmArea.AreaType.BOSS){
                    for(int i=0;i<sprite_list.Count;i++){
                        if(sprite_list[i].m_type == SpriteType.BOSS && sprite_list[i].born_type == MonsterBornType.PLOT){
                            // This needs m_core to hold a sprite with that boss's id. The final
                            // argument is true when exactly one boss is alive.
                            RaBossApear rba = new RaBossApear(sprite_list[i],m_core.GetSprite(sprite_list[i].id).GetHp(),m_core.GetSprite(sprite_list[i].id).GetMaxHp(),m_core.GetAliveBossNum()==1);
                            _list.Add(rba);
                            break;
                        }
                    }                    
                }
                // Example: a born_indev_time of 2 becomes a 3.5 second delay in a treasure cave
                // fight.
                float frame_time = m_raw_area.born_indev_time;
                if(Single<FightState>.Instance.currentFightType == FightType.TREASURE_CAVE){
                    frame_time += 1.5f;
                }
                for(int i=0;i<sprite_list.Count;i++){
                    if(sprite_list[i].born_type == MonsterBornType.ENTER_AREA){
                        m_core.BornSpriteReady(sprite_list[i],frame_time);
                        m_core.RemoveSpriteReady(sprite_list[i]);
                    }
                }
            }break;   
            case MmArea.Status.DEAD:{
                RaAreaStatusChange rasc = new RaAreaStatusChange(id,m_status,_need_ani);
                _list.Add(rasc);
            }break;         
        }
    }
    public MmArea.Status GetStatus(){
        return m_status;
    }
}
public class R3Map{
    private const float mc_path_update_time = 1f;
    /// <summary>
    /// A path index only moves when the point ClientHelper.ChuiZu returns is within this distance
    /// of the waypoint being moved to.
    /// </summary>
    private const float mc_path_close_dis = 5f;
    public  int             id;
    public  List<R3Area>    area_list;
    public List<R3Triger>   triger_list;
    public  List<CoreProp>  prop_list;
    public  int             wave_num;

    public List<MmStaticWall> m_static_wall_list;
    private List<CoreSprite> m_sprite_list;

    public List<Vector3>      path_list;

    /// <summary>
    /// Starting below zero makes the first Update run the path check at once.
    /// </summary>
    private float m_path_update_tick = -1;
    public R3Map(){
       
    }
    /// <summary>
    /// Must run before Update, because it hands the sprite list to every area and trigger and keeps
    /// it for the path checks.
    /// </summary>
    public void BoundInfo(List<CoreSprite> _list,CoreEngine _core){
        m_sprite_list = _list;
        for(int i=0;i<area_list.Count;i++){
            area_list[i].Bound(_list,_core);
        }
        for(int i=0;i<triger_list.Count;i++){
            triger_list[i].Bound(_list);
        }
    }
    public void Update(float _dtime,List<IAction> _list){
        for(int i=0;i<area_list.Count;i++){
            area_list[i].Update(_dtime,_list);
        }
        for(int i=0;i<triger_list.Count;i++){
            triger_list[i].Update(_dtime,_list);
        }

        // Path indices are refreshed at most once per second, and only for TEAM_OUT and TEAMMATE
        // sprites.
        m_path_update_tick -= _dtime;
        if(m_path_update_tick <= 0){
            m_path_update_tick = mc_path_update_time;
            if(m_sprite_list != null){
                for(int i=0;i<m_sprite_list.Count;i++){
                    if(m_sprite_list[i].GetRawInfo().m_type == SpriteType.TEAM_OUT || m_sprite_list[i].GetRawInfo().m_type == SpriteType.TEAMMATE ){
                        UpdatePathIndex(m_sprite_list[i]);
                    }
                }
            }
        }            
    }
    /// <summary>
    /// Matches walls by reference to the sprite's raw info, the link set up in the R3Area
    /// constructor.
    /// </summary>
    public void SpriteDead(CoreSprite _sprite){
        if(m_static_wall_list != null){
            for(int i=0;i<m_static_wall_list.Count;i++){
                if(m_static_wall_list[i].m_ower_info == _sprite.GetRawInfo()){
                    m_static_wall_list[i].FadeOut();
                }
            }
        }
    }
    /// <summary>
    /// Updates every area with a matching id, so duplicate ids all receive the change.
    /// </summary>
    public void UpdateAreaLife(int _id, int _add){
        for(int i=0;i<area_list.Count;i++){
            if(area_list[i].id == _id){
                area_list[i].UpdateLife(_add);
            }
        }
    }
    /// <summary>
    /// Ignores _id and returns true whenever the map has more than one area.
    /// </summary>
    public bool HasNetxArea(int _id){
        return area_list.Count > 1;
    }
    /// <summary>
    /// The last area returns its own position, and an id that is not found falls back to the first
    /// area.
    /// </summary>
    public Vector3 GetNextAreaPos(int _id){
        for(int i=0;i<area_list.Count;i++){
            if(area_list[i].id == _id){
                if(i< area_list.Count-1){
                    return area_list[i+1].pos;
                }else{
                    return area_list[area_list.Count-1].pos;
                }
            }
        }
        return area_list[0].pos;
    }
    /// <summary>
    /// The result is clamped to the last waypoint. Example: with 4 points, index 3 stays at 3 and
    /// index -1 gives 0. With fewer than 2 points the zero vector is returned.
    /// </summary>
    public Vector3 GetNextPathPos(int _cindex){
        if(path_list == null){
            return Vector3.zero;
        }
        if(path_list.Count < 2){
            return Vector3.zero;
        }
        int next_index = _cindex + 1;
        if(next_index > path_list.Count - 1){
            next_index = path_list.Count - 1;
        }
        return path_list[next_index];
    }
    /// <summary>
    /// Moves a sprite's index by at most one step per call. An index of -1 means the sprite is not
    /// yet on the path, and it becomes 0 once ClientHelper.ChuiZuInLine accepts the sprite's
    /// position against the first segment. At the last index the sprite can only step back.
    /// Elsewhere it advances when the point ChuiZu returns for the segment ahead is nearer the next
    /// waypoint and within 5 units of it. Example: if that point is 3 from the next waypoint and 7
    /// from the current one, the index advances. Otherwise the sprite steps back under the mirror
    /// test on the previous segment.
    /// </summary>
    private void UpdatePathIndex(CoreSprite _cs){
        if(path_list == null || path_list.Count < 2){
            return;
        }
        int path_index = _cs.GetPathId();
        if(path_index == -1){
            if(ClientHelper.ChuiZuInLine(path_list[0], path_list[1],_cs.GetPos())){
                _cs.SetPathId(0);
            }
        }else if(path_index >= path_list.Count - 1){
            if(path_index > 0){
                Vector3 chuizu = ClientHelper.ChuiZu(path_list[path_index-1],path_list[path_index],_cs.GetPos(),true);
                float chui_a = Vector3.Distance(chuizu,path_list[path_index-1]);
                float chui_b = Vector3.Distance(chuizu,path_list[path_index]);
                if(chui_a < chui_b && chui_a <= mc_path_close_dis){
                    _cs.SetPathId(path_index-1);
                }
            }              
        }else{
            Vector3 chuizu = ClientHelper.ChuiZu(path_list[path_index],path_list[path_index+1],_cs.GetPos(),true);
            float chui_a = Vector3.Distance(chuizu,path_list[path_index]);
            float chui_b = Vector3.Distance(chuizu,path_list[path_index+1]);
            if(chui_b < chui_a && chui_b <= mc_path_close_dis){
                _cs.SetPathId(path_index+1);
            }else if(path_index > 0){
                chuizu = ClientHelper.ChuiZu(path_list[path_index-1],path_list[path_index],_cs.GetPos(),true);
                chui_a = Vector3.Distance(chuizu,path_list[path_index-1]);
                chui_b = Vector3.Distance(chuizu,path_list[path_index]);
                if(chui_a < chui_b && chui_a <= mc_path_close_dis){
                    _cs.SetPathId(path_index-1);
                }
            }
        }
    }
}
/// <summary>
/// Fires once, when a TEAM_OUT sprite stands within the radius. Nothing shown resets it.
/// </summary>
public class R3Triger{
    public  MmTriger      m_raw_area;
    public Vector3         pos;
    private float           radius;
    private List<CoreSprite> m_co_sprite_list;
    private bool m_active;
    public R3Triger(MmTriger _triger){
        m_raw_area  = _triger;
        pos         = m_raw_area.transform.position;
        radius      = m_raw_area.radius;
    }
    public void Update(float _dtime,List<IAction> _list){
        if(!m_active){
            // Only the first live TEAM_OUT sprite in the list is tested, because the loop breaks
            // whether or not that sprite is inside.
            for(int i=0;i<m_co_sprite_list.Count;i++){
                CoreSprite cs = m_co_sprite_list[i];
                if(cs.GetHp() > 0 && cs.GetRawInfo().m_type == SpriteType.TEAM_OUT){
                    if(Vector3.Distance(cs.GetPos(),pos) <= radius){
                        Active();
                    }
                    break;
                }                
            }            
        }
    }
    public void Bound(List<CoreSprite> _list){
        m_co_sprite_list    = _list;
    }
    /// <summary>
    /// Can also be called directly. The message goes to both the guide check and the event manager,
    /// and an empty message still marks the trigger active.
    /// </summary>
    public void Active(){
        m_active = true;
        if(!string.IsNullOrEmpty(m_raw_area.msg)){
            Single<GuideCenter>.Instance.CheckPoint(m_raw_area.msg);
            Single<GameCore.EventManager>.Instance.SendEvent(m_raw_area.msg);           
        }        
    }
    public bool IsActive(){
        return m_active;
    }
}
public struct CombineDeg{
    public int h_deg;
    public int v_deg;
    public CombineDeg(int _h_deg,int _v_deg){
        h_deg       = _h_deg;
        v_deg       = _v_deg;
    }
    /// <summary>
    /// Converts the whole-degree horizontal and vertical angles to radians, and to_vector hands the
    /// result to CombineRad.
    /// </summary>
    public CombineRad convert_to_rad(){
        CombineRad rad;
        rad.h_rad   = Mathf.Deg2Rad * h_deg;
        rad.v_rad   = Mathf.Deg2Rad * v_deg;
        return rad;
    }
    public Vector3 to_vector(){
        return convert_to_rad().to_vector();
    }
}
public class GPolygon{
    public List<Vector3> nodes = new List<Vector3>();
    public GPolygon(){

    }
}
public class PhyMath{
    public PhyMath(){

    }
    /// <summary>
    /// Gravity magnitude in units per second squared. It is static and writable, so a change
    /// affects every later calculation.
    /// </summary>
    public static float g_gravity_value = 32f;
    /// <summary>
    /// Only the y acceleration is set, to gravity pointing downward.
    /// </summary>
    public static DynCollInitStruct make_dcis(Vector3 speed){
        DynCollInitStruct dcis     = new DynCollInitStruct();
        dcis.acceleration.y  = -g_gravity_value;
        dcis.init_speed      = speed;
        return dcis;
    }
    /// <summary>
    /// Aims along the horizontal direction to the target with pitch _deg, gets the launch speed
    /// from get_power, and then solves the vertical motion for the flight time. The result always
    /// records _epos as the hit position.
    /// </summary>
    public static DynCollInitStruct make_dcis_from_target_deg(Vector3 _bpos,Vector3 _epos,float _deg,bool _first){
        Vector3 l_forward = _epos - _bpos;
        l_forward.y = 0;
        l_forward.Normalize();
        float l_dy = _epos.y - _bpos.y;
        Vector3 l_dis = _epos - _bpos;
        l_dis.y = 0;
        float l_xdis    = l_dis.magnitude;
        CombineRad l_check_rad = new CombineRad(Quaternion.LookRotation(l_dis).eulerAngles.y * Mathf.Deg2Rad,_deg*Mathf.Deg2Rad);
        float l_power   = get_power(l_xdis,l_dy,l_check_rad);
        if(l_power < 0){
            l_power = -l_power;
        }
        DynCollInitStruct l_dcis  =  make_dcis(l_check_rad.to_vector()*l_power);
        l_dcis.init_pos     = _bpos;
        float dt0 = 9999;
        float dt1 = 9999;
        // This solves dy = vy * t - g * t^2 / 2 for t, the time at which the projectile reaches
        // the target's height.
        bool  have_resu     = get_dt_from_a_ds_v1(l_dcis.acceleration.y,_epos.y - _bpos.y,l_dcis.init_speed.y,out dt0,out dt1);
        if(have_resu){
            // When the two roots have opposite signs, the positive root is taken.
            if(dt0 < 0 && dt1 > 0){
                l_dcis.finish_time = dt1;
            }else if(dt0 > 0 && dt1 < 0){
                l_dcis.finish_time = dt0;
            }else{
                // When both roots share a sign, _first picks the earlier crossing. Example: with
                // vy 16 and dy 3 the roots are 0.25 and 0.75, so the rising pass gives 0.25 and
                // the falling pass gives 0.75.
                if(_first){
                    l_dcis.finish_time = Mathf.Min(dt0,dt1);
                }else{
                    l_dcis.finish_time = Mathf.Max(dt0,dt1);
                }
            }
        }else{
            Debug.LogWarning("No Result!!!!");
        }
        l_dcis.hit_pos      = _epos;
        return  l_dcis;  
    }
    /// <summary>
    /// Returns the launch speed v that reaches horizontal distance _x and height _y at pitch
    /// _rad.v_rad, from v^2 = g * x^2 / (2x * sin * cos - 2y * cos^2). Example: x 16, y 0 and 45
    /// degrees give 16 * sqrt(32 / 16), about 22.6, and v^2 * sin 90 / g = 512 / 32 = 16 confirms
    /// the range.
    /// </summary>
    public static float get_power(float _x,float _y,CombineRad _rad){
        if(_x == 0){
            if(_y == 0){
                return  0;
            }else{
                float _result1;
                float _result2;
                // For a straight vertical shot, the smaller root is negative, so this returns the
                // speed needed to rise _y with its sign negated; the caller takes the absolute
                // value. Example: y 4 gives roots of plus and minus 0.5, so the result is -16, the
                // same as sqrt(2 * 32 * 4) = 16. A negative _y has no root here and gives 0.
                bool  success = get_dt_from_a_ds_v1(g_gravity_value,_y,0,out _result1,out _result2);
                if(success){
                    float l_dt      = _result1 < _result2 ? _result1 : _result2;
                    return  get_v2_from_v1_a_dt(0,g_gravity_value,l_dt);
                }else{
                    return  0;
                }
            }
        }else{
            return _x * Mathf.Sqrt(g_gravity_value / (2 * _x * Mathf.Sin(_rad.v_rad) * Mathf.Cos(_rad.v_rad) - 2 * _y * Mathf.Cos(_rad.v_rad) * Mathf.Cos(_rad.v_rad))); 
        }
    }
    /// <summary>
    /// Computes each axis independently. When the acceleration magnitude is above 0.1 it uses (v2^2
    /// - v1^2) / 2a, which equals v1 * t + a * t^2 / 2; otherwise it uses v * t. Example: vy 16, ay
    /// -32 and t 0.5 give v2 0, so yds = -256 / -64 = 4.
    /// </summary>
    public static Vector3 plerp(DynCollInitStruct _mis,float _time){
        float xds   = 0;
        float yds   = 0;
        float zds   = 0;
        Vector3 l_v2 = _mis.init_speed + _mis.acceleration*_time;
        if(Mathf.Abs(_mis.acceleration.x) > 0.1f){
            xds = (l_v2.x*l_v2.x - _mis.init_speed.x * _mis.init_speed.x)  / (_mis.acceleration.x * 2);
        }else{
            xds = l_v2.x * _time;
        }
        if(Mathf.Abs(_mis.acceleration.z) > 0.1f){
            zds = (l_v2.z*l_v2.z - _mis.init_speed.z * _mis.init_speed.z)  / (_mis.acceleration.z * 2);
        }else{
            zds = l_v2.z * _time;
        }
        if(Mathf.Abs(_mis.acceleration.y) > 0.1f){
            yds = (l_v2.y*l_v2.y - _mis.init_speed.y * _mis.init_speed.y)  / (_mis.acceleration.y * 2);
        }else{
            yds = l_v2.y * _time;
        }
        Vector3 l_dis = new Vector3(xds,yds,zds);
        return  l_dis + _mis.init_pos;
    }
    /// <summary>
    /// _result1 大于0，小于0，将返回两个值，等于0,只返回一个值，其余返回noresukt
    /// </summary>
    public static bool get_dt_from_a_ds_v1(float a, float ds, float v1,out float _result1, out float _result2){
        _result1 = _result2 = -1;
        if(a == 0){
            _result1 = _result2 = ds/v1;
            return true;
        }else{
            float n =  v1*v1 + 2 * a * ds;
            if(n < -0.1f){
              return false;   
            }
            // A slightly negative discriminant, down to -0.1, is treated as rounding error and
            // flipped positive.
            if(n < 0){
                n = -n;
            }
            float m = 2 * Mathf.Sqrt(n);
            if(m < 0){
                return  false;
            }
            _result1 = (-2*v1 + m) / (2*a);
            _result2 = (-2*v1 - m) / (2*a);
            return  true;
        }
    }
    public static float get_v2_from_v1_a_dt(float v1, float a, float dt){
        return v1 + a * dt;
    }
    /// <summary>
    /// Applies gravity to y only and keeps the horizontal velocity unchanged.
    /// </summary>
    public static Vector3 get_v2_from_v1_a_dt(Vector3 v1,float dt){
        Vector3 result = new Vector3();
        result.x = v1.x;
        result.z = v1.z;
        result.y = v1.y - g_gravity_value * dt;
        return  result;
    }
    /// <summary>
    /// Returns the average velocity times dt. The zero case gives the same result the formula
    /// would.
    /// </summary>
    public static float get_ds_from_v1_v2_dt(float v1, float v2, float dt){
        if(v1 + v2 == 0){
            return  0;
        }
        return  dt / 2 * (v1 + v2);
    }
    /// <summary>
    /// Returns 0 whenever a is 0, whatever the two velocities are.
    /// </summary>
    public static float get_ds_from_v1_v2_a(float v1, float v2, float a){
        if(a == 0){
            return  0;
        }else{
            return  (v2*v2 - v1*v1) / (a * 2);
        }
    }
    /// <summary>
    /// Derives the end velocity and then uses the average-velocity displacement, which equals v1 *
    /// dt + a * dt^2 / 2.
    /// </summary>
    public static float get_ds_from_v1_a_dt(float v1, float a, float dt){
        float v2 = v1 + a * dt;
        return  get_ds_from_v1_v2_dt(v1,v2,dt);
    }
}
