/*
 * Sets up and runs one battle, then hands out AI behavior trees for its units. GetMap loads the
 * map prefab through a callback and keeps its MapEditInfo. Begin then gives each left and right
 * unit an id, a team, a control mode and a spawn point, applies world-boss attribute changes, and
 * builds the R3Engine. Update, OnGUI, OnDrawGizmos and the Go/Pause/Free wrappers pass calls on to
 * that engine. GetBehaviorTree either picks a tree shared by the scene or builds a data-driven
 * tree per AI id, caching it and its first AiStatus. ReleaseAiTrees and ForceRelease clear this
 * state between fights.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;




/// <summary>
/// 战斗系统的入口类
/// </summary>
public class God : MonoBehaviour
{	
	/// <summary>
	/// Found with FindObjectOfType on the first call; if no God is in the scene it stays null, and
	/// the search runs again on the next call.
	/// </summary>
	static God m_single;
	R3Engine m_engine;
	MapEditInfo m_mei;
	GameObject m_rm_go1;
	GameObject m_rm_go2;
    /// <summary>
    /// Holds the AiStatus the factory reported the first time each AI id got a tree; its BeInstance
    /// flag decides whether every client gets its own tree.
    /// </summary>
    private Dictionary<int, AiStatus> mAiInitLimitsMap = new Dictionary<int, AiStatus>();
    /// <summary>
    /// Holds the most recently created tree per AI id, which is reused when that id's BeInstance is
    /// false.
    /// </summary>
    private Dictionary<int, BehaviorTree> mCachedBehaviorTree = new Dictionary<int, BehaviorTree>();

    bool m_run_map_show = true;
	
    public static God GetSingle()
    {
        if (m_single==null)
			m_single = (God)GameObject.FindObjectOfType(typeof(God));
        return m_single;
    }
    public MapEditInfo GetMap()
    {
        if (GetSingle().m_mei == null)
        {
            // The map string may carry an info id after '&'. For example "A&3" loads "Map/A" and
            // then calls Init(3); a plain "A" skips Init.
            string map = Single<FightState>.Instance.Map;
            int mapInfoID = 0;
            if (Single<FightState>.Instance.Map.Contains("&"))
            {
                map = Single<FightState>.Instance.Map.Split('&')[0];
                // int.Parse throws if the text after the first '&' is not an integer; any further
                // '&' sections are ignored.
                mapInfoID = int.Parse(Single<FightState>.Instance.Map.Split('&')[1]);
            }
            // The callback puts the map at the origin, adds it to FightResGoList so it is tracked
            // with the fight's resources, and stores its MapEditInfo.
            Single<ResourceLoad.PrefabHandler>.Instance.LoadPrefab(
                "Map/" + map,
                 (GameObject go) =>
                 {
                     var map_go = go;
                     map_go.transform.position = Vector3.zero;
                     map_go.transform.rotation = Quaternion.identity;
                     Single<FightState>.Instance.FightResGoList.Add(map_go);
                     GetSingle().m_mei = map_go.GetComponent<MapEditInfo>();
                     if (mapInfoID > 0)
                     {
                         GetSingle().m_mei.Init(mapInfoID);
                     }

                 });
        }

        // Returns whatever m_mei holds when this line runs, so it is the loaded map only if the
        // load callback has already run.
        return GetSingle().m_mei;
    }
	
	public void Begin()
	{
        // Later lines read m_mei, which is set in the map load callback.
        God.GetSingle().GetMap();
		Time.timeScale = 1;
		// Each global unit is created only when none exists in the scene, so calling Begin again
		// does not make duplicates.
		if(GameObject.FindObjectOfType(typeof(GameMain))==null)
		{
			ResMgr.GetSingle().GetUnitGlobal( "GameMain" );
		}
		
		if(GameObject.FindObjectOfType(typeof(AvatarBank))==null)
		{
			ResMgr.GetSingle().GetUnitGlobal( "AvatarBank" );
		}
		
		if(GameObject.FindObjectOfType(typeof(SkillHelpMo))==null)
		{
			ResMgr.GetSingle().GetUnitGlobal( "SkillHelpMo" );
		}

        R3PlayerInfo pi = new R3PlayerInfo();
		pi.left_hero_list = Single<FightState>.Instance.LeftHeroList; 
		pi.right_hero_list = Single<FightState>.Instance.RightHeroList;

		//属性加成,世界BOSS专用，处理第一队
        switch (Single<FightState>.Instance.currentFightType)
        {
            // For each buffer entry, the first left hero's attribute row item.id is changed. Type
            // 0 changes column 0 and any other type changes column 1; sub 0 adds val and any other
            // sub subtracts it. Example: type 0, sub 1, id 4, val 50 takes 50 from list[4][0].
            case FightType.WORLDBOSS:
                if (Single<FightState>.Instance.buffer != null)
                {
                    List<List<ObscuredInt>> list = Single<FightState>.Instance.LeftHeroList[0].GetAtts();

                    for (int i = 0; i < Single<FightState>.Instance.buffer.Count; i++)
                    {
                        ButffInfoItem item = Single<FightState>.Instance.buffer[i];

                        if ((int)item.type == 0)    //0固定值，1比例
                        {
                            if ((int)item.sub == 0) //0增加，1减少
                            {
                                list[(int)item.id][0] = ((int)(list[(int)item.id][0]) + (int)item.val);
                            }
                            else
                            {
                                list[(int)item.id][0] = ((int)(list[(int)item.id][0]) - (int)item.val);
                            }
                        }
                        else
                        {
                            if ((int)item.sub == 0)
                            {
                                list[(int)item.id][1] = ((int)(list[(int)item.id][1]) + (int)item.val);
                            }
                            else
                            {
                                list[(int)item.id][1] = ((int)(list[(int)item.id][1]) - (int)item.val);
                            }
                        }
                    }
                }

                break;
            default:
                // Other fight types drop the buffer, so a world-boss buffer does not reach later
                // fights.
                Single<FightState>.Instance.buffer = null;
                break;
        }



        UnityEngine.Debug.Log("Pnum:" + pi.left_hero_list.Count + "  Bnum:" + m_mei.LeftBornPosList.Count);
		
		//初始化player
		int max_lv = 0;
		// Each left hero takes the next LeftPlayerId, player control, team true, and the born
		// point with its own index. LeftBornPosList therefore needs at least as many entries as
		// there are heroes.
		for(int i=0;i<pi.left_hero_list.Count;i++)
		{
			R3HeroInfo p = pi.left_hero_list[i];
			p.id=Single<FightState>.Instance.LeftPlayerId;
			p.ai_control = false;
			p.team = true;
			p.position = m_mei.LeftBornPosList[i].transform.position;
			p.rotate = m_mei.LeftBornPosList[i].transform.rotation;
			Single<FightState>.Instance.LeftPlayerId++;

			// max_lv ends as the highest level among non-robot left heroes, or 0 if all of them
			// are robots; it is then passed to GetMap(max_lv).
			if( pi.left_hero_list[i].is_robot==false )
			{
				max_lv = Mathf.Max( max_lv, p.level );
			}
            UnityEngine.Debug.LogWarning("InitPlayer:" + p.id + " " + p.GetName() + " " + p.team);
		}
		
		R3Map map = GetMap().GetMap(max_lv);

		// Area sprites take ids from the RightPlayerId counter before any right hero does.
		for(int a=0;a<map.area_list.Count;a++)
		{
			R3Area area = map.area_list[a];
			for(int j=0;j<area.sprite_list.Count;j++)
			{
                R3HeroInfo hi = area.sprite_list[j];
				hi.id = Single<FightState>.Instance.RightPlayerId;
				Single<FightState>.Instance.RightPlayerId++;
			}
		}		

	    // In JUEDOU fights, each entry of RightMonsterList is set up on the right side and added
	    // to the end of right_hero_list.
	    if (Single<FightState>.Instance.currentFightType == FightType.JUEDOU && Single<FightState>.Instance.RightMonsterList != null)
	    {
	        for (int i = 0; i < Single<FightState>.Instance.RightMonsterList.Count; i++)
	        {
	            R3HeroInfo hi = Single<FightState>.Instance.RightMonsterList[i];
	            hi.id = Single<FightState>.Instance.RightPlayerId;
				Single<FightState>.Instance.RightPlayerId++;
	            hi.ai_control = true;
                hi.team = false;
                hi.position = m_mei.RightBornPosList[i].transform.position;
                hi.rotate = m_mei.RightBornPosList[i].transform.rotation;
                pi.right_hero_list.Add(hi);
	        }
	    }
        //怪物初始化的时候，right_hero_list 里，面有玩家，又有怪物的情况
        if (pi.right_hero_list != null)
        {
            // Monsters added above also go through this loop. Each takes a second id from
            // RightPlayerId, and its born point is chosen by its index in the combined list.
            for (int i = 0; i < pi.right_hero_list.Count; i++)
            {
                R3HeroInfo hi = pi.right_hero_list[i];
			    hi.id = Single<FightState>.Instance.RightPlayerId;
				Single<FightState>.Instance.RightPlayerId++;
			    hi.ai_control = true;
                hi.team = false;
                hi.position = m_mei.RightBornPosList[i].transform.position;
                hi.rotate = m_mei.RightBornPosList[i].transform.rotation;
				UnityEngine.Debug.LogWarning("InitPlayer:" + hi.id + " " + hi.GetName() + " " + hi.team);
            }
        }

		m_engine = new R3Engine(map,pi);
		// The engine loads with Lbtime only when the fight needs a socket.
		if(Single<FightState>.Instance.NeedSocket())
		{
			m_engine.Load( Single<FightState>.Instance.Lbtime );
		}
    }

    public BehaviorTree GetBehaviorTree(int clientId, int aiId)
    {
        // If the monster table has an entry for aiId and that entry's ai_id is positive, that
        // ai_id replaces aiId when the tree is looked up.
        JDMonster monster = StaticDatar.G.m_Monster_dic.ContainsKey(aiId) ? StaticDatar.G.m_Monster_dic[aiId] : null; // 根据自动战斗ID得到新手引导的假怪的数据，AI-ID

        int finalAIId = aiId;

        if (monster != null && monster.ai_id>0)
        {
            //当配置了替换ai的时候
            finalAIId = monster.ai_id;
        }

        // The fallback branch runs when no behavior tree is configured for the final id or when
        // aiId is 0. int.MaxValue selects the auto-fight tree; otherwise a named scene object is
        // used, and null is returned if it is not found.
        if (!StaticDatar.G.m_AiBehaviorTree_dic.ContainsKey(finalAIId)||aiId==0)
        {
            if (finalAIId == int.MaxValue)
            {
                return GetAutoFightBehaviorTree(clientId);
            }
            //普通行为树
            
            //新手引导第一场战斗只有一场战斗一个怪物，使用简单行为树
            GameObject btObj = null;
            if (FirstBattleHelper.InFirstBattle && Single<GuideCenter>.Instance.IsInAwakeGuide)
            {
                btObj =  GameObject.Find("FirstBattle"+clientId.ToString());
            }
            else
            {
                // Outside the first guided battle, the sprite's ai_react_time is set from the
                // AutoAiUpdatePeriod setting before the shared NormalAI tree is returned.
                if (GetSingle().GetEngine().Core.GetSprite(clientId) != null)
                {
                    GetSingle().GetEngine().Core.GetSprite(clientId).GetRawInfo().ai_react_time = GetAutoAiUpdatePeriod();
                }
                btObj = GameObject.Find("NormalAI");
            }
            if (btObj != null)
            {
                return btObj.GetComponent<BehaviorTree>();
            }
            return null;
        }

        return FatchBehaviorTree(clientId, finalAIId);
    }

    /// <summary>
    /// An AI id with no recorded limits always gets a new tree. A recorded id with BeInstance gets
    /// a new tree on every call. Any other recorded id reuses its cached tree, or builds a new one
    /// if the cache is empty.
    /// </summary>
    private BehaviorTree FatchBehaviorTree(int clientId, int aiId)
    {
        if (mAiInitLimitsMap.ContainsKey(aiId))
        {
            var AiLimits = mAiInitLimitsMap[aiId];
            var BeInstance = AiLimits.BeInstance;
            if (BeInstance)
            {
                return NewBehaviorTreeInstance(clientId, aiId);
            }
            else 
            {
                if (mCachedBehaviorTree.ContainsKey(aiId))
                {
                    if (mCachedBehaviorTree[aiId] != null)
                    {
                        return mCachedBehaviorTree[aiId];
                    }
                }
                return NewBehaviorTreeInstance(clientId, aiId);
            }
        }
        else
        {
            return NewBehaviorTreeInstance(clientId, aiId);
        }
    }

    private BehaviorTree NewBehaviorTreeInstance(int clientId, int aiId)
    {
        // Each built tree lives on its own child object named after clientId, so ReleaseAiTrees
        // can destroy all of them together.
        var go = new GameObject();
        go.transform.parent = this.transform;
        go.name = clientId.ToString();
        var tree = go.GetComponent<BehaviorTree>();
        if (tree != null)
        {
            return tree;
        }
        var the_first_limits = new AiStatus();
        // The factory fills the out parameter, replacing the AiStatus made on the line above.
        tree = DataDrivenTreeFactory.Create(go, aiId, out the_first_limits);
        // The first recorded limits for an id are kept, while the cached tree is always replaced
        // by the newest one.
        if (!mAiInitLimitsMap.ContainsKey(aiId))
        {
            mAiInitLimitsMap.Add(aiId, the_first_limits);
        }
        if (!mCachedBehaviorTree.ContainsKey(aiId))
        {
            mCachedBehaviorTree.Add(aiId, tree);
        }
        else
        {
            mCachedBehaviorTree[aiId] = tree;
        }
        return tree;
    }

    public void ReleaseAiTrees()
    {
        // Once both maps are empty, the next GetBehaviorTree call for any AI id builds a new tree.
        // The shared-tree loop below needs this object to have a parent.
        mAiInitLimitsMap.Clear();
        mCachedBehaviorTree.Clear();
        NGUITools.DestroyChildren(transform);
        // 场景共用的树(NormalAI、各职业的 AutoFightAI)绑着这场战斗的成员，随战斗停下，下一场绑定时再启动
        foreach (BehaviorTree tree in transform.parent.GetComponentsInChildren<BehaviorTree>())
            tree.DisableBehavior();
    }

    public BehaviorTree GetAutoFightBehaviorTree(int clientId)
    {
        var sprite = GetSingle().GetEngine().Core.GetSprite(clientId);
        // Sprites with sid 1 to 6 get the scene object "AutoFightAI" plus that sid, and their
        // react time is set. Any other sprite gets the plain "AutoFightAI" tree and keeps its
        // react time.
        if (sprite != null && sprite.GetRawInfo().sid >= 1 && sprite.GetRawInfo().sid <= 6)
        {
            sprite.GetRawInfo().ai_react_time = GetAutoAiUpdatePeriod();
            return UnityEngine.GameObject.Find("AutoFightAI" + sprite.GetRawInfo().sid.ToString()).GetComponent<BehaviorTree>();
        }
        return UnityEngine.GameObject.Find("AutoFightAI").GetComponent<BehaviorTree>();

    }

    private float GetAutoAiUpdatePeriod()
    {
        if (StaticDatar.G.m_base_dic.ContainsKey("AutoAiUpdatePeriod"))
        {
            string value = StaticDatar.G.m_base_dic["AutoAiUpdatePeriod"].val;
            // TryParse sets ret to 0 when it fails, which is why the fallback below returns 200
            // itself instead of ret.
            float ret = 200f;
            if (float.TryParse(value, out ret))
            {
                return ret;
            }
        }
        return 200;
    }

    public AiStatus GetInitAiLimits(int aiId)
    {

        // Builds a new AiStatus from the recorded first limits. The state, activity, run counts,
        // period start and path are carried over, while route index, random point, damage checker
        // and event flags start again from zero. An id with no recorded limits gets an empty
        // AiStatus.
        if (mAiInitLimitsMap.ContainsKey(aiId))
        {
            var aiStatus = mAiInitLimitsMap[aiId];
            var aiStatusNew = new AiStatus();

            aiStatusNew.ChageState(aiStatus.StateId);

            foreach (var taskLimitId in aiStatus.TaskLimits.Keys)
            {
                var aiTaskLimit = aiStatus.GetAiTaskLimit(taskLimitId);
                var taskLimitNew = new AiTaskLimit();

                taskLimitNew.TaskId = aiTaskLimit.TaskId;
                taskLimitNew.MoveToTarget = aiTaskLimit.MoveToTarget;
                taskLimitNew.StateId = aiTaskLimit.StateId;
                taskLimitNew.IsActive = aiTaskLimit.IsActive;
                taskLimitNew.ExcutedTimes = aiTaskLimit.ExcutedTimes;
                taskLimitNew.PeriodStartTime = aiTaskLimit.PeriodStartTime;
                taskLimitNew.PathPoints = aiTaskLimit.PathPoints;
                taskLimitNew.RandomNextPoint = Vector3.zero;
                taskLimitNew.RouteIndex = 0;
                taskLimitNew.DamageChecker = null;
                taskLimitNew.EventReceived = false;
                taskLimitNew.DamageEventReceived = false;


                aiStatusNew.TaskLimits.Add(taskLimitId, taskLimitNew);
            }
            return aiStatusNew;
        }
        else
        {
            return new AiStatus();
        }

    }

	
	public void OnDrawGizmos()
	{
		// These forwarders do nothing until Begin has created the engine or after ForceRelease has
		// cleared it.
		if(m_engine!=null)
		{
			m_engine.OnDrawGizmos();
		}
	}
	public void OnGUI()
	{
		if(m_engine!=null)
		{
			m_engine.OnGUI();
		}
	}
	void Update()
	{
		if(m_engine!=null)
		{
			m_engine.Update(Time.deltaTime);
		}
	}

	public void Go( DateTime _bt )
	{
		if(m_engine!=null)
		{
			m_engine.Go(_bt);
		}
	}
	
	public void Pause(string _owner,bool _stop_input=true,bool _stop_ani=true, bool _include_ui = false)
	{
		// Unlike Go and Free, this calls the engine without a null check, so it needs Begin to
		// have run; ShowUI and CloseSelf need the same.
		m_engine.Pause(_owner,_stop_input, _stop_ani, _include_ui);
	}
	
	public void Free(string _owner)
	{
		if(m_engine!=null)
		{
			m_engine.Free(_owner);
		}
	}
	
	public void ShowUI(bool _show)
	{
		Debug.Log(Time.time + " Show:" + _show );
		m_engine.Clienter.ShowUI( _show );
	}
	
	public void ForceRelease()
	{
        if (m_engine != null)
        {
            // The engine is marked over before it is released. Setting it to null stops Update
            // from driving it, and destroying the map makes the next GetMap load it again.
            m_engine.SetOver();
            m_engine.ForceRelease();
            m_engine = null;
        }
        if (m_mei != null)
        {
            GameObject.Destroy(m_mei.gameObject);
            m_mei = null;
        }
		
	}
	
	public void CloseSelf()
	{
		m_engine.CloseSelf();
	}
	
	public R3Engine GetEngine()
	{
		return m_engine;
	}
}

/// <summary>
/// Pairs a GameObject with a free flag and a resource type string.
/// </summary>
public class ResUseInfo
{
	public GameObject go;
	public bool free=false;
	
	public string rtype = string.Empty;
}

public class FxPrefInfo
{
	public string name;
	public GameObject pref;
	//默认单例
	public int life = 1; 
}
