/*
 * Carries out the tutorial script's commands, each a public method taking one string argument, and
 * reports progress back through GuideCenter.CheckPoint. Starting a guided stage runs as a chain of
 * callbacks: Challenge stores the stage, RefreshStoryInfo fetches or reuses the story info,
 * StartChallenge syncs attributes and then requests the challenge, and OnChanllenge fills
 * FightState and starts the story fight. The interface commands take paths separated by '&' and
 * skip any path that isn't found. Move pauses input and polls until the hero reaches DestPos,
 * while CgFade and the SkillFinish listener together run the fade at the end of the first awake
 * battle.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;
using CodeStage.AntiCheat.ObscuredTypes;
using System;


public class GuideHelper : Single<GuideHelper> {
	/// <summary>
	/// Distance under which CheckPos treats the hero as arrived at DestPos.
	/// </summary>
	private float mThreshold = 0.01f;
	
	/// <summary>
	/// Set by Challenge and read by OnChanllenge for scene and map, so Challenge must run before
	/// the challenge reply arrives.
	/// </summary>
	private JDstage m_stage;
	private NetworkFrame.RiskMsgInfo m_info;
	
	/// <summary>
	/// Target of the latest Move, shared with CheckPos; a second Move before the first arrives
	/// changes what the first Process checks.
	/// </summary>
	private Vector3 DestPos;
	
	public GuideHelper()
	{
		// The SkillFinish listener is added once per instance here and removed in the finalizer.
		Single<GameCore.EventManager>.Instance.AddListener<SkillFinishParameter>("SkillFinish", SkillFinish);
	}
	
	public void Challenge(string stage_id)
	{
		// CurrentStageID is set first because the stage lookup and RefreshStoryInfo both read it
		// from RiskState; a non-numeric id makes int.Parse throw before any state changes.
		Single<RiskState>.Instance.CurrentStageID = int.Parse(stage_id);
		m_stage = StaticDatar.GetSingle().m_stage_dic.GetElement(Single<RiskState>.Instance.CurrentStageID);
		RefreshStoryInfo();
	}
	
	~GuideHelper()
	{
		Single<GameCore.EventManager>.Instance.RemoveListener<SkillFinishParameter>("SkillFinish", SkillFinish);
	}
	
	/// <summary>
	/// Takes the first sprite with the tag whose type is boss, enemy or monster and whose hp is
	/// above zero; if none matches, CurrentTarget is left unchanged.
	/// </summary>
	public void FocusTarget(SpriteTag tag)
	{
		List<ClientSprite> list = God.GetSingle().GetEngine().Clienter.GetSpriteList();
		for(int i=0;i<list.Count;i++)
		{
			if(list[i].GetRawInfo().tag == tag)
			{
				if(list[i].GetRawInfo().m_type == SpriteType.BOSS || list[i].GetRawInfo().m_type == SpriteType.ENEMY || list[i].GetRawInfo().m_type == SpriteType.MONSTER)
				{
					if(list[i].GetCore().GetHp()>0)
					{
						Single<FightState>.Instance.CurrentTarget = list[i];
						God.GetSingle().GetEngine().Clienter.Focus(Single<FightState>.Instance.CurrentTarget);	
						break;
					}
				}
			}
		}
	}
	
	void RefreshStoryInfo()
    {
        // Without cached story info the server is asked and OnInfo continues the chain; with it,
        // StartChallenge runs at once.
        if (!Single<RiskState>.Instance.StroyInfos.ContainsKey(Single<RiskState>.Instance.GetCurStoryId()))
        {
            NetworkArgument argument = new NetworkArgument();
            argument.AddParam("$id", (string)GameInfo.Cookie);
            argument.AddParam("id", Single<RiskState>.Instance.GetCurStoryId().ToString());
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_RISK_STAGE_INFO, argument, OnInfo);
        }
        else
        {
            m_info = Single<RiskState>.Instance.StroyInfos[Single<RiskState>.Instance.GetCurStoryId()];
            StartChallenge();
        }
    }

    void OnInfo(uint id, object msg)
    {
        RiskMsgGetInfo info = msg as RiskMsgGetInfo;
        m_info = info.data;
        for(int i = 0; i < info.data.stage.Count; ++i)
        {
            Stage stage = info.data.stage[i];
            // Only stages with v above zero get a StageState, and existing entries are kept rather
            // than replaced.
            if(stage.v> 0 && Single<RiskState>.Instance.StageStates.ContainsKey(stage.k) == false) //开启的战斗
            {
                Single<RiskState>.Instance.StageStates.Add(stage.k, new StageState());
            }
        }
        // Caching the info lets the next Challenge in the same story skip this request.
        Single<RiskState>.Instance.StroyInfos[Single<RiskState>.Instance.GetCurStoryId()] = m_info;
        StartChallenge();
    }

    void StartChallenge()
    {
        //更新属性
        Single<GameInfo>.Instance.SyncAttInfo(() =>
        {
            //请求挑战数据
            NetworkArgument argument = new NetworkArgument();
            argument.AddParam("$id", (string)GameInfo.Cookie);
            argument.AddParam("id", Single<RiskState>.Instance.CurrentStageID);
            NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_RISK_STAGE_CHALLENGE, argument, OnChanllenge);
        });

    }

    void OnChanllenge(uint id, object msg)
    {
        RiskMsgChanllenge data = msg as RiskMsgChanllenge;

        Single<FightState>.Instance.Scene = m_stage.scene;
        Single<FightState>.Instance.Map = m_stage.map;
        Single<FightState>.Instance.LeftHeroList = new List<R3HeroInfo>();

        Single<FightState>.Instance.LeftHeroList.Add(R3Def.BuildSelfHeroInfo());

        Single<FightState>.Instance.starList = StaticDatar.GetSingle().m_stage_dic[Single<RiskState>.Instance.CurrentStageID].star;

        //过滤是否使用哥布林
        if (data.data.goblin > 0)
        {
            Single<FightState>.Instance.GuideGblId = (ObscuredInt)StaticDatar.G.m_goblin_dic[data.data.goblin].boss;
            Single<FightState>.Instance.GoblinIsZs = (ObscuredBool)(data.data.goblin==2);

            if (Single<GuideCenter>.Instance.IsInForceGuide == true)
                Single<FightState>.Instance.GoblinId = (ObscuredInt)0;
            else
                Single<FightState>.Instance.GoblinId = (ObscuredInt)StaticDatar.G.m_goblin_dic[data.data.goblin].boss;
        }
        else
        {
            // GuideGblId and GoblinIsZs keep their earlier values on this path.
            Single<FightState>.Instance.GoblinId = 0;
        }

        //优先隐藏当前界面
        Single<UIHandler>.Instance.HidePage("RiskDetailPage");
        
        //同步数据
        FightCenter.GetSingle().Play(FightType.STORY, 0);
        GameInfo.SyncUserDataAndGetResult(data.cache);
    }
    
    public void Focus(string arg)
	{
	}
	
	/// <summary>
	/// "0" lifts the guide block; any other value sets it.
	/// </summary>
	public void BlockScreen(string arg)
	{
		if(arg.Equals("0"))
		{
			Blocker.Instance.BlockGuide(false);
		}
		else
		{
			Blocker.Instance.BlockGuide(true);
		}
	}
	
	/// <summary>
	/// The argument is a delay in milliseconds: "1500" waits 1.5 seconds, then reports checkpoint
	/// "EVENT_1500". Empty or null does nothing.
	/// </summary>
	public void AddEvent(string arg)
	{
		if(string.IsNullOrEmpty(arg))
		{
			return;
		}
        Single<TimerMgr>.Instance.GlobalWait(int.Parse(arg) * 0.001f, () =>
        {
            Single<GuideCenter>.Instance.CheckPoint("EVENT_" + arg);
        });
	}
	
	public void SwitchCamra(string msg)
	{
	}
	
	public void HeroComing(string msg)
	{
		God.GetSingle().GetEngine().Core.HeroComing();
	}
	
	public void GblComing(string msg)
	{
		God.GetSingle().GetEngine().Core.GblComing();
	}

	public void FullEnergy(string arg)
	{
		God.GetSingle().GetEngine().Core.SelfMpMax();
	}
	
	/// <summary>
	/// "A/B&amp;C" looks up two paths; each found object goes through Utility.SetState, unlike
	/// Show, which calls SetActive.
	/// </summary>
	public void Enable(string arg)
	{
		string[] enabledUI = arg.Split(new char[]{'&'});
		for(int i=0;i<enabledUI.Length;i++)
		{
			Transform t = Utility.FindByPath(enabledUI[i]);
			if(t != null)
			{
				GameObject go = t.gameObject;
				Utility.SetState(go,true);
			}
		}
	}
	
	/// <summary>
	/// When the CG scene has loaded, cg_del starts CgRoot with cg_finish_del, which reports
	/// "EndCG".
	/// </summary>
	public void PlayCG(string arg)
	{
		Single<SceneMgr>.Instance.LoadAsync("CG", cg_del, true, true, true);
        SoundMgr.GetSingle().play_bgm("Fight4");
        MonoSingle<UIScene>.Instance.Release();
        Single<UIHandler>.Instance.HidePage("RiskPage");
	}
	
	private void cg_del()
	{
		CgRoot.GetSingle().Begin(cg_finish_del);
	}
	
	/// <summary>
	/// Acts only while FightPage is current. "0" frees the pause held under the key "GuideHelper",
	/// other values take it; pauses under other keys such as "SceneCg" are separate.
	/// </summary>
	public void PauseFight(string arg)
	{
		if (God.GetSingle() != null && God.GetSingle().GetEngine() != null && Single<UIHandler>.Instance.CurrentPageName.Equals("FightPage"))
		{
			if (arg.Equals("0"))
			{
				God.GetSingle().Free("GuideHelper");
			}
			else
			{
				God.GetSingle().Pause("GuideHelper", true, true, false);
			}
		}
	}
	
	/// <summary>
	/// GuideAuto is called only when IsAutoFight differs from the requested state ("0" for off,
	/// anything else for on).
	/// </summary>
	public void AutoFight(string arg)
	{
		FightPage page = Single<UIHandler>.Instance.GetPageInfo("FightPage").view as FightPage;
		if(arg.Equals("0"))
		{
			if(Single<FightState>.Instance.IsAutoFight==true)
			{							
				page.GuideAuto();
			}
		}
		else
		{
			if(Single<FightState>.Instance.IsAutoFight==false)
			{
				page.GuideAuto();	
			}
		}
	}
	
	public void SetHightCamera(string arg)
	{
	}
	
	void cg_finish_del()
	{
		Debug.Log(">>>>>>>>>>>>>>>>>cg_finish_del");
		MainCamera.GetSingle().SwitchRender(true);
		Single<UIHandler>.Instance.ShowControl("LoaderControl");
		
		
		Single<GuideCenter>.Instance.CheckPoint("EndCG");
		// The screen block is cleared after the checkpoint is reported.
		Blocker.Instance.Block = false;
	}
	
	/// <summary>
	/// Shows the mover, selector, auto button and skill slots P1 to P5 again, but only when the
	/// fight page object exists.
	/// </summary>
	public void ResetFightPage()
	{
		if (Single<UIHandler>.Instance.GetPageInfo("FightPage") != null && Single<UIHandler>.Instance.GetPageInfo("FightPage").go != null)
		{
			Show("MainPanel/FightPage/Offset/Mover&MainPanel/FightPage/Offset/SkillBar/Offset/Selecter&MainPanel/FightPage/Offset/SkillBar/Offset/Selecter/Back&MainPanel/FightPage/Offset/Base/RightBottom/Auto&MainPanel/FightPage/Offset/SkillBar/Offset/Trans/P1&MainPanel/FightPage/Offset/SkillBar/Offset/Trans/P2&MainPanel/FightPage/Offset/SkillBar/Offset/Trans/P3&MainPanel/FightPage/Offset/SkillBar/Offset/Trans/P4&MainPanel/FightPage/Offset/SkillBar/Offset/Trans/P5");
		}
	}
	
	public void Disable(string arg)
	{
		string[] enabledUI = arg.Split(new char[]{'&'});
		for(int i=0;i<enabledUI.Length;i++)
		{
			Transform t = Utility.FindByPath(enabledUI[i]);
			if(t != null)
			{
				GameObject go = t.gameObject;
				Utility.SetState(go,false);
			}
		}
	}
	
	/// <summary>
	/// Looks up each '&amp;'-separated path and passes its UIButton to Utility.SetBtnState.
	/// </summary>
	public void EnableBtn(string arg)
	{
		string[] enabledUI = arg.Split(new char[]{'&'});
		for(int i=0;i<enabledUI.Length;i++)
		{
			Transform t = Utility.FindByPath(enabledUI[i]);
			if(t != null)
			{
				Utility.SetBtnState(t.GetComponent<UIButton>(), true);
			}
		}
	}
	
	public void DisableBtn(string arg)
	{
		string[] enabledUI = arg.Split(new char[]{'&'});
		for(int i=0;i<enabledUI.Length;i++)
		{
			Transform t = Utility.FindByPath(enabledUI[i]);
			if(t != null)
			{
				Utility.SetBtnState(t.GetComponent<UIButton>(), false);
			}
		}
	}
	
	/// <summary>
	/// Unlike Disable, this calls SetActive directly and logs each object's name.
	/// </summary>
	public void Hide(string arg)
	{
		string[] enabledUI = arg.Split(new char[]{'&'});
		for(int i=0;i<enabledUI.Length;i++)
		{
			Transform t = Utility.FindByPath(enabledUI[i]);
			if(t != null)
			{
				Debug.Log("Hide "+t.name);
				GameObject go = t.gameObject;
				go.SetActive(false);
			}
		}
	}
	
	public void Show(string arg)
	{
		string[] enabledUI = arg.Split(new char[]{'&'});
		for(int i=0;i<enabledUI.Length;i++)
		{
			Transform t = Utility.FindByPath(enabledUI[i]);
			if(t != null)
			{
				GameObject go = t.gameObject;
				go.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Only the exact string "TRUE" pauses input; any other value, "true" included, resumes it.
	/// </summary>
	public void FightPause(string val)
	{
		if (God.GetSingle().GetEngine() != null && God.GetSingle().GetEngine().GetInputDriver() != null)
		{
			God.GetSingle().GetEngine().GetInputDriver().SwitchPause(val.Equals("TRUE"));
		}
	}
	
	/// <summary>
	/// The argument has the form "path&amp;vector"; Utility.GetVector reads the second part, and
	/// the position is set in local space.
	/// </summary>
	public void SetPosition(string arg)
	{
		string[] enabledUI = arg.Split(new char[]{'&'});
		
		Transform t = Utility.FindByPath(enabledUI[0]);
		Vector3 v = Utility.GetVector(enabledUI[1]);
		if(t!=null)
		{
			t.localPosition = v;
		}
	}
	
	/// <summary>
	/// Uses the CgRoot on the named object or else the first CgRoot found in the scene; the
	/// PlaySceneCg event is sent even when no CG starts.
	/// </summary>
	public void PlaySceneCG(string arg)
	{
		Debug.Log("Play Scene Cg:"+arg);
		GameObject go = GameObject.Find(arg);
		if(go!=null)
		{
            CgRoot root = go.GetComponent<CgRoot>();
            if (root == null)
            {
                root = GameObject.FindObjectOfType<CgRoot>();
            }
            
			if(root != null)
			{
				God.GetSingle().Pause("SceneCg",true,true,true);//禁用 UI 控件
				God.GetSingle().ShowUI(false);
				root.Begin(CgFinish);
				
				God.GetSingle().GetEngine().Clienter.GetFightPage().ShowRoot(false);
				
				Debug.Log("PlaySceneCG:"+arg);
			}
		}
		
		
        Single<GameCore.EventManager>.Instance.SendEvent<string>("PlaySceneCg", arg);
	}
	
	/// <summary>
	/// Undoes the steps of PlaySceneCG: it reports the checkpoint, frees the "SceneCg" pause and
	/// shows the fight root and UI again.
	/// </summary>
	void CgFinish()
	{
		Debug.Log("SceneCgFinish");
		Single<GuideCenter>.Instance.CheckPoint("SceneCgFinish");
		God.GetSingle().Free("SceneCg");
		
		God.GetSingle().GetEngine().Clienter.GetFightPage().ShowRoot(true);
        MainCamera.GetSingle().SwitchRender(true);
        God.GetSingle().ShowUI(true);
		Single<GameCore.EventManager>.Instance.SendEvent("SceneCgFinish");
	}
	
	public void DropRain(string arg)
	{
		MainCamera.GetSingle().DropRain();
	}
	public void StopRain()
	{
		MainCamera.GetSingle().StopRain();
	}
	
	public void HideGo(string _url)
	{
		GameObject go = GameObject.Find(_url);
		if(go!=null)
		{
			go.SetActive(false);
		}
	}
	
	public void ShowGo(string _url)
	{
		GameObject go = GameObject.Find(_url);
		if(go!=null)
		{
			go.SetActive(true);
		}
	}
	
	public void BornMonster(string _msg)
	{
		God.GetSingle().GetEngine().Core.GuideBornMonsterMsg(_msg);
	}
	
	/// <summary>
	/// Reads "msgId&amp;end", with both defaulting to 1; a part that fails to parse becomes 0, so
	/// "12" gives Talk(12,1) and "x&amp;2" gives Talk(0,2).
	/// </summary>
	public void Talk(string arg)
	{
		string[] info= arg.Split(new char[]{'&'});
		int msgId = 1;  
		int end = 1;
		
		if(info.Length>0)
		{
			int.TryParse(info[0],out msgId);
		}
		if(info.Length>1)
		{
			int.TryParse(info[1],out end);
		}
		
		TalkAction.Talk(msgId,end);
	}
	
	/// <summary>
	/// The argument is "x,z" separated by a comma, and y is always 0. Input is paused first, and
	/// the move is sent after 1 second if the hero can't move yet, otherwise right away.
	/// </summary>
	public void Move(string args)
	{
		CoreSprite self_sprite = God.GetSingle().GetEngine().Core.GetSprite(0);
		FightPause("TRUE");
		string[] info= args.Split(new char[]{','});
		float x = 0; 
		float z = 0; 
		if(info.Length>0)
		{
			float.TryParse(info[0],out x);
		}
		if(info.Length>1)
		{
			float.TryParse(info[1],out z);
		}
		
		DestPos = new Vector3(x,0,z);
		
		float waitTime = self_sprite.CanMove()?0f:1f;
        Single<TimerMgr>.Instance.Wait(waitTime, () =>
        {
			DmAiMove msg = new DmAiMove(self_sprite.GetID(),DestPos,(DestPos-self_sprite.GetPos()).normalized,self_sprite.GetSpeed());
			msg.BoundCoreEngine(God.GetSingle().GetEngine().Core);
			God.GetSingle().GetEngine().GetInputDriver().SendMsg(msg);
			
			// CheckPos is the finish test and UnlockInput runs on finish, so input stays paused
			// until then; mTimeout is 3 seconds.
			Process proc = new Process(){
				isFinished = CheckPos,
				onFinished = UnlockInput,
				mTimeout = 3.0f
			};
			
			Single<ProcessManager>.Instance.Add(proc);
		});
	}
	
	/// <summary>
	/// Returns true when the engine is gone, so the Process doesn't wait on a fight that has ended.
	/// With the hero at (1,0,2.005) and DestPos (1,0,2), the distance is 0.005, under 0.01, so it
	/// returns true.
	/// </summary>
	bool CheckPos()
	{
		if (God.GetSingle() != null && God.GetSingle().GetEngine() != null && God.GetSingle().GetEngine().Core != null)
		{
			CoreSprite self_sprite = God.GetSingle().GetEngine().Core.GetSprite(0);
			return	Vector3.Magnitude(self_sprite.GetPos() - DestPos) < mThreshold;
		}
		
		return true;
	}
	
	void UnlockInput(System.Object data)
	{
		FightPause("FALSE");
	}
	
	
	/// <summary>
	/// Set by CgFade during the awake guide; SkillFinish acts only once it is set.
	/// </summary>
	private bool CgFadeBegine=false;
	public void CgFade(string args)
	{
		if (Single<GuideCenter>.Instance.IsInAwakeGuide == true)
		{
			CgFadeBegine = true;
		}
	}
	
	void SkillFinish(SkillFinishParameter parameter)
	{
		// Fires only during the awake guide, for skill 88704, after CgFade. It moves the camera to
		// Cam_FirstBattle_B_2 over 0.6 seconds, hides the fight UI and calls FadeEnd after the
		// same 0.6 seconds.
		if (Single<GuideCenter>.Instance.IsInAwakeGuide == true && parameter.SkillId == 88704 && CgFadeBegine == true)
		{
			GameObject camQuake = GameObject.Find("Cam_FirstBattle_B_2");
			MainCamera.GetSingle().GetFightLogic().UpdateDetailInfo2(camQuake.transform.position,camQuake.transform.rotation.eulerAngles,0.6f,false);
			God.GetSingle().GetEngine().Clienter.GetFightPage().ShowUI(false);
			Single<TimerMgr>.Instance.Wait(0.6f,()=>{
				FadeEnd();
			});
		}
		
	}
	
	void FadeEnd()
	{
		if(Single<GuideCenter>.Instance.IsInAwakeGuide == true)
		{
			GameObject go2 = GameObject.Find("Cg_FirstBattle_B_2");
			if(go2==null){return;}
			// Searches all children, inactive ones included, for "OdinP"; the last match wins, and
			// if none exists odin stays as the CG root itself.
			Component[] comps = go2.transform.GetComponentsInChildren(typeof(Transform),true);
            GameObject odin = go2;
			for(int i=0;i<comps.Length;i++)
			{
				if(comps[i].gameObject.name == "OdinP")
				{
					odin = comps[i].gameObject;
				}
			}
			GameObject odinc = GameObject.Find("506");

			// The object named "506" is moved under OdinP's parent so that the tween below works
			// in that parent's local space.
			odinc.transform.parent = odin.transform.parent;
			
			List<CoreSprite> spriteList = God.GetSingle().GetEngine().Core.GetSpriteList();
			CoreSprite bppSprite = null;
			// Finds the core sprite with ID 506 so that logic can follow the tweened object.
			for(int i=0;i<spriteList.Count;i++)
			{
				if(spriteList[i].GetID()==506)
				{
					bppSprite = spriteList[i];
				}
			}
			
			Vector3 destPos = odin.transform.position;
			Vector3 destRotation = Vector3.zero;
			float lerpTime = 0.2f;
			bool isLocal = true;
			
			// Over 0.2 seconds each tween step copies the object's world position into the core
			// sprite.
			TweenPosition.Begin(odinc, lerpTime, destPos, true).onUpdate = () => 
			{
				bppSprite.SetPos(odinc.transform.position);
			};	
			
			(TweenRotation.Begin(odinc , lerpTime , isLocal ? Quaternion.Euler(destRotation) : Quaternion.Inverse(odinc.transform.parent.rotation) * Quaternion.Euler(destRotation))).quaternionLerp = true;
			
			
			// The wait matches lerpTime, so the checkpoint is reported when the tweens end.
			Single<TimerMgr>.Instance.Wait(lerpTime,()=>
			{
				Single<GuideCenter>.Instance.CheckPoint("FirstBattleEndCg");
			});
		}
	}
}
