/*
 * Defines small client-side fight actions. A caller builds each action with its data, gives it the
 * client engine through BoundInfo, calls DoLogic, and may call Update each frame until IsFinish
 * returns true. Most actions do all their work in DoLogic and finish in the same call. RaFlyFx
 * instead moves its effect over time and finishes only inside Update. Most actions use the bound
 * engine in DoLogic without a null check, so BoundInfo has to come first.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

 /// <summary>
 /// Hides a sprite by disabling every Renderer under its GameObject, and finishes in the same call.
 /// </summary>
 public class RaHide : IAction
{
    /// <summary>
    /// Sprite id. It is held as ObscuredInt, so it is stored encoded in memory and converts
    /// implicitly to and from int.
    /// </summary>
    ObscuredInt m_id;

    public RaHide(int _id)
    {
        m_id = _id;
    }
    public override void DoLogic()
    {
        // AlwaysAnimate keeps the Animation playing while the sprite is hidden. With
        // renderer-based culling, Unity would stop animating once the renderers below are
        // disabled.
        m_client_engine.GetSprite((int)m_id).GetAni().cullingType = AnimationCullingType.AlwaysAnimate;
        // GetComponentsInChildren includes the root object. By default it skips inactive children,
        // so renderers on inactive objects keep their current state.
        foreach (Renderer ren in m_client_engine.GetSprite((int)m_id).GetGo().GetComponentsInChildren<Renderer>())
        {
            ren.enabled = false;
        }
        m_finish = true;
    }
}
//显示
public   class RaShow : IAction
{
    ObscuredInt m_id;

    public RaShow(int _id)
    {
        m_id = _id;
    }
    public override void DoLogic()
    {
        // Re-enables the same set of renderers that RaHide turns off; renderers on inactive
        // children are again skipped.
        foreach (Renderer ren in m_client_engine.GetSprite((int)m_id).GetGo().GetComponentsInChildren<Renderer>())
        {
            ren.enabled = true;
        }
        m_finish = true;
    }
}

/// <summary>
/// Base for every action. A subclass stores its data in the constructor, receives the engine in
/// BoundInfo, does its work in DoLogic, and sets m_finish once the caller may move on.
/// </summary>
public abstract class IAction
{
    /// <summary>
    /// Engine set by BoundInfo; it stays null until that call.
    /// </summary>
    protected IClientMgr m_client_engine;
    public abstract void DoLogic();

    /// <summary>
    /// Starts false. Each action sets it to true when its work is done, and IsFinish reports it.
    /// </summary>
    protected ObscuredBool m_finish=false;
    
    protected IAction()
    {

    }
    public void BoundInfo(IClientMgr _ClientEngine)
    {
        m_client_engine = _ClientEngine;
    }

    /// <summary>
    /// The default does nothing; actions that play out over several frames, such as RaFlyFx,
    /// override it.
    /// </summary>
    public virtual void  Update(float _dtime)
    {

    }

    //是否可以切换动作
    public bool IsFinish()
    {
        return m_finish;
    }
}
//清楚飞行物
public class RaClearFlyObj : IAction
{
    SkillFlyObjInfo m_info;

    public RaClearFlyObj(SkillFlyObjInfo _fly)
    {
        m_info = _fly;
    }
    public override void DoLogic()
    {
        // Removes both effects tracked by the fly-object info, by id and id1. This action never
        // touches the engine.
        FxMgr.GetSingle().RemoveFx(m_info.id);
        FxMgr.GetSingle().RemoveFx(m_info.id1);
        m_finish = true;
    }

    public override void  Update(float _dtime)
    {
 	 

    }
}
//创建飞行物
public class RaCreateFlyObject : IAction
{
    SkillFlyObjInfo m_fly_info;
    ObscuredInt m_id;
    ObscuredInt m_id1;
    ObscuredInt m_fx;
    ObscuredInt m_fx1;
    ObscuredInt m_self_id;
    ObscuredInt m_target_id;
    Vector3 m_bpos;
    Vector3 m_epos;

    GameObject m_fly_fx_go;
    GameObject m_fly_fx_go1;
     
    Vector3   m_size;
    /// <summary>
    /// Both constructors keep the same subset of their arguments; the remaining parameters are
    /// accepted but not stored.
    /// </summary>
    public RaCreateFlyObject(SkillFlyObjInfo _obj,int _id,int _id1,int _fx,int _fx1, int _self, int _target, Vector3 _bpos, Vector3 _tpos, float _time,Vector3 _size,bool _back,float _back_delay)
    {
        m_fly_info = _obj;
        m_id = _id;
        m_id1 = _id1;
        m_fx = _fx;
        m_fx1 = _fx1;
        m_self_id = _self;
        m_target_id = _target;
        m_bpos = _bpos;
        m_epos = _tpos ;
        m_size = _size;
    }
    public RaCreateFlyObject(SkillFlyObjInfo _obj, int _id, int _id1, int _fx, int _fx1, int _self, int _target, Vector3 _bpos, Vector3 _tpos, float _time, Vector3 _size,
        DynCollInitStruct _dcis)
    {
        m_fly_info = _obj;
        m_id = _id;
        m_id1 = _id1;
        m_fx = _fx;
        m_fx1 = _fx1;
        m_self_id = _self;
        m_target_id = _target;
        m_bpos = _bpos;
        m_epos = _tpos;
        m_size = _size;
    }
    public override void DoLogic()
    {
        GameObject self_go = null ;
        GameObject target_go = null ;
        ClientSprite cs = m_client_engine.GetSprite(m_self_id);
        ClientSprite tcs = m_client_engine.GetSprite(m_target_id);
        if (cs != null)
            self_go = cs.GetGo();

        if (tcs != null)
            target_go = tcs.GetGo();
        // A non-positive effect id means no primary effect. Otherwise the id indexes the skill
        // effect table, and PlayByPos plays that effect at m_bpos.
        if (m_fx > 0)
        {
            m_fly_fx_go = FxMgr.GetSingle().PlayByPos(m_id, StaticDatar.GetSingle().m_NSkillEffectFx_dic[m_fx], -1, -1, -1, m_bpos, self_go, target_go);
            // In edit model, the spawned effect gets a BoxCollider sized m_size.
            if (Single<FightState>.Instance.EditModel && m_fly_fx_go != null)
            {
                BoxCollider v_boxCollider = m_fly_fx_go.AddComponent<BoxCollider>();
                v_boxCollider.size = m_size;
            }
            
        }
        if (m_fx1 > 0)
        {
            m_fly_fx_go1 = FxMgr.GetSingle().PlayByPos(m_id1, StaticDatar.GetSingle().m_NSkillEffectFx_dic[m_fx1], -1, -1, -1, m_bpos, self_go, target_go);
        }

        // A ClientFlyObj is registered only when the primary effect spawned. It may carry a null
        // secondary effect. A secondary effect spawned without a primary is not registered.
        if (m_fly_fx_go != null)
        {
            ClientFlyObj cfo = new ClientFlyObj(m_fly_info, m_fly_fx_go,m_fly_fx_go1);
            m_client_engine.PushFlyObj(cfo);
        }
        m_finish = true;
    }
}

//飞行特效
public class RaFlyFx : IAction
{
    const float  base_size=1.5f  ;
    ObscuredInt m_id;
    ObscuredInt m_fx;
    ObscuredInt m_self_id;
    ObscuredInt m_target_id;
    Vector3 m_bpos ;
    Vector3 m_epos ;
    ObscuredFloat m_time ;

    /// <summary>
    /// Seconds left in the flight, counting down from m_time. It is set to -1 on arrival.
    /// </summary>
    ObscuredFloat m_tick;
    ClientSprite m_target ;
    ObscuredInt m_apear_pos;
    GameObject m_fly_fx_go;
    GameObject m_fly_fx_go1;
     Vector3   m_size;
    
    /// <summary>
    /// The flight countdown runs only while this value is not positive, and it starts at -1.
    /// </summary>
    ObscuredFloat m_delay_tick = -1;
    public RaFlyFx(int _id,int _fx,int _self,int _target,Vector3 _bpos,Vector3 _tpos,float _time)
    {
        m_id = _id;
        m_fx = _fx;
        m_self_id = _self;
        m_target_id = _target;
        m_bpos = _bpos;
        m_epos = _tpos;
        m_tick = m_time =_time  ;
        m_size = Vector3.one;
        
    }
    public override void DoLogic()
    {
        GameObject self_go = null;
        GameObject target_go = null;
        ClientSprite cs = m_client_engine.GetSprite(m_self_id);
        ClientSprite tcs = m_client_engine.GetSprite(m_target_id);
        if (cs != null)
            self_go = cs.GetGo();

        if (tcs != null)
            target_go = tcs.GetGo();

        m_fly_fx_go = FxMgr.GetSingle().PlayByPos(m_id, StaticDatar.GetSingle().m_NSkillEffectFx_dic[m_fx], -1, -1, -1, m_bpos, self_go, target_go);

       

        if (m_fly_fx_go != null)
        {
            if (Single<FightState>.Instance.EditModel)
            {
                BoxCollider v_boxCollider = m_fly_fx_go.AddComponent<BoxCollider>();
                v_boxCollider.size = m_size;
            }
            m_fly_fx_go.transform.position = m_bpos;
           

            Vector3 dir =  Vector3.one;
            // A target id of -1 means a fixed end point. Otherwise the live target is cached in
            // m_target so Update can home in on it. If that sprite is missing, m_epos is used
            // instead.
            if (m_target_id != -1)
            {
                m_target = m_client_engine.GetSprite(m_target_id);
                dir = m_target != null ? m_target.GetPos() - m_bpos : m_epos - m_bpos;
            }
            else
            {
                dir = m_epos - m_bpos;
            }
            dir.Normalize();
            // Faces the effect along the flight direction. A secondary effect, if present, is
            // placed and turned the same way.
            m_fly_fx_go.transform.rotation = Quaternion.LookRotation(dir);

            if (m_fly_fx_go1 != null)
            {
                m_fly_fx_go1.transform.position = m_bpos;
                m_fly_fx_go1.transform.rotation = m_fly_fx_go.transform.rotation;
            }


           
        }
    }

    public override void Update(float _dtime)
    {
         // Unity's == is also true for a destroyed object, so a missing or destroyed effect
         // finishes the action on the first tick.
         if (m_fly_fx_go==null )
        {
            m_finish = true;
            return;
        }


        // While a delay is pending, the flight countdown does not advance.
        if (m_delay_tick >0)
        {
            m_delay_tick -= _dtime;
            return;
        }
        
         m_tick -= _dtime;

        // On arrival the effect snaps to the target's center, or to m_epos. It is then removed by
        // m_id and the action finishes.
        if (m_tick <= 0)
        {
            m_tick = -1;
            if (m_target != null)
                m_fly_fx_go.transform.position = m_target.GetCenter();
            else
                m_fly_fx_go.transform.position = m_epos;

            m_finish = true;
            FxMgr.GetSingle().RemoveFx(m_id);
        }
        else
        {
            Vector3 epos = Vector3.zero;
            if (m_target != null)
            {
                epos = m_target.GetCenter();
            }
            else
            {
                epos = m_epos;
            }
            // Progress is 1 - m_tick / m_time. With m_time 0.5 and m_tick 0.4, the effect sits 20%
            // of the way from m_bpos to the end point. The end point is re-read every frame, so a
            // moving target is followed. This branch runs only while m_tick > 0, so m_time is
            // positive here and never divides by zero.
            Vector3 lrpos = Vector3.Lerp(m_bpos, epos, 1 - m_tick / m_time);
            m_fly_fx_go.transform.position = lrpos;
        }
    }
}


//技能瞬移
public class RaSkillFlashPos : IAction
{
    ObscuredInt m_id;


    Vector3 m_epos;

    ClientSprite m_sprite;

    public RaSkillFlashPos(int _target, Vector3 _epos)
    {
        m_id = _target;
        m_epos = _epos;
    }
    public override void DoLogic()
    {
        m_sprite = m_client_engine.GetSprite((int)m_id);
        // The camera jump happens only outside edit model and only for the player's own sprite.
        // For any other sprite the action just finishes.
        if (!Single<FightState>.Instance.EditModel
            && m_sprite.GetRawInfo().m_type == SpriteType.SELF)
        {
           
           MainCamera.GetSingle().GetFightLogic().QuickGo(m_epos);
        }
        m_finish =  true;
    }

}
//设置区域模对象作用
public class RaAreaStatusChange : IAction
{
    ObscuredInt m_id;
    MmArea.Status m_status;

    //需要动画
    bool m_need_ani;
    public RaAreaStatusChange(int _id, MmArea.Status _status,bool _need_ani)
    {
        m_id = _id;
        m_status = _status;
        m_need_ani = _need_ani;
    }
    public override void DoLogic()
    {
        // Delegates the area status change, with or without animation, to the engine.
        m_client_engine.ChangeAreaStatus(m_id, m_status, m_need_ani);
        m_finish = true;
    }
}
public class RaAwake : IAction
{
    private ObscuredInt m_id ;
    private ObscuredInt m_target_id ;
    private ObscuredFloat m_time;
    private string m_ani;
    public RaAwake(int _id, int _target_id)
    {
        m_id = _id;
        m_target_id = _target_id;
    }
    public override void DoLogic()
    {
        ClientSprite cs = m_client_engine.GetSprite(m_id);
        if (cs == null || cs.GetCore().GetHp() <= 0)
        {

        }
        else
        {
            ClientSprite target = m_client_engine.GetSprite(m_target_id);
        }


        // Finishes in the same call, whatever the sprite's state.
        m_finish = true;
    }
}

//开始移动
public class RaBeginMove : IAction
{
    ObscuredInt m_id;
    Vector3 m_dir;
    public RaBeginMove(int _id,Vector3 _dir)
    {
        m_id = _id;
        m_dir = _dir;
    }
    public override void DoLogic()
    {
        // With no engine bound, the move is skipped but the action still finishes.
        if (m_client_engine != null )
        {
            m_client_engine.GetSprite(m_id).BeginMove(m_dir);
        }
        m_finish =  true;
    }
}
//摇杆未能开始移动
public class RaBeginMoveFail : IAction
{
    ObscuredInt m_id;
    Vector3 m_dir;
    public RaBeginMoveFail(int _id)
    {
        m_id = _id;
    }
    public override void DoLogic()
    {
        // Ends the sprite's move and also cancels the fight page's mover.
        m_client_engine.GetSprite(m_id).FinishMove();
        m_client_engine.GetFightPage().m_mover.CancelMove();
        m_finish = true;
    }
}
public class RaBornSprite : IAction
{
    CoreSprite m_cs;
    public RaBornSprite(CoreSprite _cs)
    {
        m_cs = _cs;
    }
    public override void DoLogic()
    {
        // Hands the core sprite to the engine, which creates it on the client.
        m_client_engine.BornSprite(m_cs);
        m_finish = true;
    }
}
//BOSS动作
public class RaBossApear : IAction
{
    R3HeroInfo m_info;
    ObscuredInt m_chp;
    ObscuredInt m_max;
    ObscuredBool m_is_last;
    public RaBossApear(R3HeroInfo _info,int _hp,int _max,bool _is_last)
    {
        m_info = _info;
        m_chp = _hp;
        m_max = _max;
        m_is_last = _is_last;
    }
    public override void DoLogic()
    {
 
        // Sets up the boss HP bar. The bar count comes from the monster table entry for the boss
        // sid.
        m_client_engine.GetFightPage().InitBossHp(m_info.name, m_info.level, m_chp, m_max, StaticDatar.G.m_Monster_dic[m_info.sid].hp_num);
        SoundMgr.GetSingle().play_se("battle_boss", false, 0, false);
        //播放boss战bgm
        if (m_is_last)
        {
            // Only the last boss changes the BGM, and the awake guide uses a different track.
            if (Single<GuideCenter>.Instance.IsInAwakeGuide)
            {
                SoundMgr.GetSingle().play_bgm("FB_bgm_boss");
            }
            else 
            {
                SoundMgr.GetSingle().play_bgm("Fight3");
            }
        }

        #region 地下城，BOSS出场剧情
        // The boss intro talk is considered only in dungeon fights.
        if (Single<FightState>.Instance.currentFightType == FightType.UNDER)
        {
            // The key combines the player UID and the boss sid. The default 0 means the intro talk
            // has not yet been handled for this player and boss.
            int boss_show_speak = UnityEngine.PlayerPrefs.GetInt(GameCore.GameInfo.UID + "BossShowSpeak" + m_info.sid, 0);

            if (boss_show_speak == 0)
            {
                JDraid draid = StaticDatar.G.m_raid_dic[Single<UnderState>.Instance.current_under_id];
                // The talk is picked by how many bosses have been killed in this dungeon. For
                // example, after one kill it reads boss_show_talk[1].
                int talksid = draid.boss_show_talk[(int)Single<UnderState>.Instance.UnderKillBossNum];
                if (Single<GuideCenter>.Instance.HasPlots(talksid))
                {
                    PlotControl.Instance.SetInfo(talksid, null, true, false);
                }

                // Set to 1 even when HasPlots was false, so the check runs once per player and
                // boss sid.
                UnityEngine.PlayerPrefs.SetInt(GameCore.GameInfo.UID + "BossShowSpeak" + m_info.sid, 1);
            }
        }
        #endregion
        m_finish = true;
    }
}
