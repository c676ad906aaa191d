/*
 * Drives the story map screen by turning an optional page argument into the current stage,
 * starting the mini world, and loading the current story's stage info, either from a server
 * request or from the RiskState.StroyInfos cache. RefreshView calls RefreshMiniWorld and
 * RefreshStoryInfo; the info then reaches RefreshInfo, directly from the cache or through OnInfo.
 * RefreshInfo reuses or clones stage nodes, links each node to the one before it, and updates star
 * totals and arrow buttons. The story arrows step RiskState and call ChangeAni. While its
 * animations play, m_in_playing hides the arrows and blocks the back action until Update counts
 * m_in_playing_tick down. The static CheckIn builds a '#'-separated list of stage entries for a
 * stage and an optional item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using NetworkFrame;
using UnityEngine;
using GameCore;

public class RiskPage : View
{
	public override bool FullScreen{
		get{
			return true;
		}
	}

	/// <summary>
	/// RefreshView sets this when its argument names a known stage; RefreshInfo clears it once
	/// after layout and opens the detail page.
	/// </summary>
	private bool showDetailPage;
	
	/// <summary>
	/// Stage chosen by the debug map run in RefreshInfo; DebugOnChanllenge reads it when the
	/// challenge reply arrives.
	/// </summary>
	private JDstage m_stage;

	/// <summary>
	/// Pool of stage nodes: index 0 is the GQNode template itself and later entries are clones;
	/// entries beyond the current story's stage count are hidden, not destroyed.
	/// </summary>
	private List<GQNode> m_unit_list = new List<GQNode>();
	
	/// <summary>
	/// Count of failed info requests; ErrorDel retries until it exceeds 3, then resets it and
	/// leaves for MainPage.
	/// </summary>
	private int m_refresh_num;

	public UIButton btnLeft;

	public UIButton btnRight;

	public GQNode GQNode;

	public UIWidget Title;

	public UILabel mIndexLabel;

	public UILabel mNameLabel;

	public UILabel mAwardLabel;

	/// <summary>
	/// Fallback layout: a stage at ui_x, ui_y is placed at ((ui_x-1)*mScale.x, (ui_y-1)*mScale.y)
	/// plus mOffset, so ui_x 3 with mScale.x 100 gives x 200 before the offset.
	/// </summary>
	public Vector3 mOffset;

	public Vector3 mScale;

	public GameObject mNormalGo;

	public GameObject mHeroGo;

	private List<GameObject> mLineGoList = new List<GameObject>();

	/// <summary>
	/// Stage info of the story on screen; its stage list pairs a stage id k with a value v, which
	/// is used as the stage's star count.
	/// </summary>
	private RiskMsgInfo m_info;

	public GameObject LineGo;

	public GameObject m_box_effect_root;

	public UISprite m_box_sprite;

	public UILabel m_hero_limit_label;

	public UIAnimController m_begin_ani;

	public UIAnimController m_cross_ani;

	public UIAnimController m_cross_out_ani;
	public UIAnimController m_cross_in_ani;

	private Menubar menuBar;

	/// <summary>
	/// Holds per-story node anchors named S{storyIndex}/Node{n}; RefreshView disables all of its
	/// sprites.
	/// </summary>
	public GameObject PathRoot;

	/// <summary>
	/// Seconds left on the story switch lock; a negative value means no countdown is running.
	/// </summary>
	private float m_in_playing_tick = -1.0f;

	public UISprite m_title_back_sprite;

	/// <summary>
	/// True while a story switch is playing: both arrows are hidden and BackDel does nothing.
	/// </summary>
	private bool m_in_playing;

	/// <summary>
	/// Counts the lock down each frame; on reaching zero it resets to -1, so this runs once, then
	/// clears m_in_playing and shows the arrows again. At 60 fps, 1.1 seconds takes about 66
	/// frames.
	/// </summary>
	private void Update()
	{
		if (m_in_playing_tick >= 0){
			m_in_playing_tick -= Time.deltaTime;
			if (m_in_playing_tick <= 0){
				m_in_playing_tick = -1f;
				m_in_playing = false;
				RefreshArrowBtn();
			}
		}
	}

	/// <summary>
	/// Starts the CG sequence; when it ends, cg_finish_del turns the world back on and reopens this
	/// page.
	/// </summary>
	private void cg_del()
	{
		Debug.Log(">>>>>>>>>>>>>>>>>cg_del");
		CgRoot.GetSingle().Begin(new CgFinishDel(cg_finish_del));
	}

	private void cg_finish_del()
	{
		Debug.Log(">>>>>>>>>>>>>>>>>cg_finish_del");
		World.GetSingle().SetWorld(true);
		GameCore.UIHandler.Instance.ShowPage("RiskPage");
	}

	/// <summary>
	/// Resolves component fields, registers the TopBar with the AztecPoint, Diamond and Gold
	/// resources, and creates the menu bar. The node template stays hidden until RefreshInfo puts
	/// it in the pool and activates it.
	/// </summary>
	private void Awake()
	{
		UIComponentAttribute.InitComponents(gameObject,this);
		UIHandler.Instance.AddControl("RiskPage", "TopBar", eControlCheckFullScreenType.Hide, delegate(GameObject go)
		{
			TopBar topBar = go.GetComponent<TopBar>();
			topBar.SetResourceType(new int[]
			{
				(int)E_ResourceType.AztecPoint,
				(int)E_ResourceType.Diamond,
				(int)E_ResourceType.Gold
			});
		});
		GQNode.gameObject.SetActive(false);
		
		menuBar = UIHandler.Instance.CreateUnit("Menubar", typeof(Menubar), transform, eControlCsvType.Components, Components).GetComponent<Menubar>();
	}

	/// <summary>
	/// storyId is the value captured when the request was made, so the reply is cached under the
	/// story it was asked for. Each stage with a positive value gets a StageState entry, added only
	/// if it is not already there, and then the view is redrawn.
	/// </summary>
	private void OnInfo(int storyId, object msg)
	{
		RiskMsgGetInfo riskMsgGetInfo = msg as RiskMsgGetInfo;
		this.m_info = riskMsgGetInfo.data;
		for (int i = 0; i < riskMsgGetInfo.data.stage.Count; i++)
		{
			Stage stage = riskMsgGetInfo.data.stage[i];
			if (stage.v > 0 && !Single<RiskState>.Instance.StageStates.ContainsKey(stage.k))
			{
				Single<RiskState>.Instance.StageStates.Add(stage.k, new StageState());
			}
		}
		Single<RiskState>.Instance.StroyInfos[storyId] = this.m_info;
		RefreshInfo();
	}
	
	/// <summary>
	/// Runs only when the world is not active yet: plays the opening animation, switches to the
	/// world and plays the current story's mini map and flower.
	/// </summary>
	private void RefreshMiniWorld()
	{
		if (!World.GetSingle().InWorld()){
			m_begin_ani.Play(null);
			World.GetSingle().SwitchToWorld(true);
			World.GetSingle().Play(Single<RiskState>.Instance.GetCurStory().mini_map,Single<RiskState>.Instance.GetCurStory().flower, true, true);
		}
	}

	private void BackDel()
	{
		if (!m_in_playing){
			GameCore.UIHandler.Instance.ShowPage("MainPage");
		}
	}

	/// <summary>
	/// Only the first '&amp;'-separated part is used. A number that is a known stage id selects
	/// that stage and flags the detail page. "normal" selects TopNormStageID. Any other value
	/// leaves the current stage unchanged.
	/// </summary>
	public override void RefreshView()
	{
		if (!string.IsNullOrEmpty(this.arg))
		{
			string[] args = this.arg.Split(new char[]
			{
				'&'
			});
			if (args.Length >= 1)
			{
				int stageId = 0;
				if (int.TryParse(args[0], out stageId))
				{
					if (StaticDatar.GetSingle().m_stage_dic.ContainsKey(stageId))
					{
						Single<RiskState>.Instance.CurrentStageID = stageId;
						showDetailPage = true;
					}
				}
				else if (args[0].Equals("normal"))
				{
					Single<RiskState>.Instance.CurrentStageID = Single<RiskState>.Instance.TopNormStageID;
				}
				else
				{
					int storyId;
					if (int.TryParse(args[0], out storyId))
					{
						Single<RiskState>.Instance.CurrentStageID = StaticDatar.GetSingle().m_story_dic.GetElement(storyId).stage[0];
					}
				}
			}
		}
		// Clears any leftover switch lock so the arrows and the back action start enabled.
		m_in_playing = false;
		m_in_playing_tick = -1f;
		foreach (var spr in PathRoot.GetComponentsInChildren<UISprite>()){
			spr.enabled = false;
		}
		RefreshMiniWorld();
		RefreshStoryInfo();
		// Clears the argument so a later refresh without a new one keeps the current stage.
		this.arg = null;
	}

	/// <summary>
	/// Reply to the debug run's challenge. Fills FightState with the stage's scene, map, own hero
	/// and star list, then starts a story fight and syncs the reply's cache. A goblin value of 2
	/// sets GoblinIsZs. During a forced guide, GoblinId stays 0 while GuideGblId still gets the
	/// boss.
	/// </summary>
	private void DebugOnChanllenge(uint id, object msg)
	{
		RiskMsgChanllenge riskMsgChanllenge = msg as RiskMsgChanllenge;
		Single<RiskState>.Instance.CurrentStageID = this.m_stage.id;
		Single<FightState>.Instance.Scene = this.m_stage.scene;
		Single<FightState>.Instance.Map = this.m_stage.map;
		Single<FightState>.Instance.LeftHeroList = new List<R3HeroInfo>();
		Single<FightState>.Instance.LeftHeroList.Add(R3Def.BuildSelfHeroInfo());
		Single<FightState>.Instance.starList = StaticDatar.GetSingle().m_stage_dic[Single<RiskState>.Instance.CurrentStageID].star;
		if (riskMsgChanllenge.data.goblin > 0)
		{
			Single<FightState>.Instance.GoblinIsZs = (riskMsgChanllenge.data.goblin == 2);
			Single<FightState>.Instance.GuideGblId = StaticDatar.G.m_goblin_dic[riskMsgChanllenge.data.goblin].boss;
			if (Single<GuideCenter>.Instance.IsInForceGuide)
			{
				Single<FightState>.Instance.GoblinId = 0;
			}
			else
			{
				Single<FightState>.Instance.GoblinId = StaticDatar.G.m_goblin_dic[riskMsgChanllenge.data.goblin].boss;
			}
		}
		else
		{
			Single<FightState>.Instance.GoblinId = 0;
		}
		GameCore.UIHandler.Instance.HidePage("RiskDetailPage");
		FightCenter.GetSingle().Play(FightType.STORY, 0f);
		GameInfo.SyncUserDataAndGetResult(riskMsgChanllenge.cache, false, false, true);
	}

	/// <summary>
	/// Callback for ShowPage of RiskDetailPage. It finds the current stage's value in m_info, where
	/// the last match wins and 0 is used if there is none.
	/// </summary>
	private void DetailOpenDel(GameObject _go)
	{
		JDstage stage = StaticDatar.GetSingle().m_stage_dic.GetElement(Single<RiskState>.Instance.CurrentStageID);
		int open = 0;
		for (int i = 0; i < m_info.stage.Count; i++)
		{
			if (m_info.stage[i].k == stage.id)
			{
				open = m_info.stage[i].v;
			}
		}
		_go.GetComponent<RiskDetailPage>().SetInfo(stage, open);
	}

	public void SetInfo()
	{
	}
	
	/// <summary>
	/// Uses the cached info for the current story when it exists; otherwise it requests the info,
	/// and ErrorDel retries on failure.
	/// </summary>
	private void RefreshStoryInfo()
	{
		if (!Single<RiskState>.Instance.StroyInfos.ContainsKey(Single<RiskState>.Instance.GetCurStoryId()))
		{
			NetworkArgument networkArgument = new NetworkArgument();
			networkArgument.AddParam("$id", GameInfo.Cookie);
			networkArgument.AddParam("id", Single<RiskState>.Instance.GetCurStoryId().ToString());
			int storyId = Single<RiskState>.Instance.GetCurStoryId();
			NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_RISK_STAGE_INFO, networkArgument, (msgId, msg) => OnInfo(storyId, msg), new NetworkErrorCallback(ErrorDel));
		}else{
			this.m_info = Single<RiskState>.Instance.StroyInfos[Single<RiskState>.Instance.GetCurStoryId()];
			this.RefreshInfo();
		}
	}

	/// <summary>
	/// Failures 1 to 3 retry the request; the 4th failure resets the counter and goes to MainPage.
	/// </summary>
	private void ErrorDel(uint msgId,object err)
	{
		m_refresh_num++;
		if (m_refresh_num > 3)
		{
			m_refresh_num = 0;
			GameCore.UIHandler.Instance.ShowDirectionalPage("MainPage", null);
		}else{
			RefreshStoryInfo();
		}
	}

	/// <summary>
	/// Lays out the current story. Each stage in m_stage_list whose story matches gets a pooled
	/// node in list order, its star count from m_info, and a position. maxStar grows by 3 per
	/// stage, so a 10-stage story with 17 stars shows 17/30.
	/// </summary>
	private void RefreshInfo()
	{
		int maxStar = 0;
		Single<RiskState>.Instance.CurrentStoryStar = m_info.story.star;
		m_box_sprite.name = "23001";
		RefreshMode();
		mIndexLabel.text = StaticDataMgr.GetStr("JuQingTitle", Single<RiskState>.Instance.GetCurStoryIndex() + 1, Single<RiskState>.Instance.GetCurStory().name);

		int count = 0;
		for (int i = 0; i < StaticDatar.GetSingle().m_stage_list.Count; i++)
		{
			JDstage jDstage = StaticDatar.GetSingle().m_stage_list[i];
			if (jDstage.story == Single<RiskState>.Instance.GetCurStoryId())
			{
				maxStar += 3;
				// The first stage reuses the template; when the pool is too short, later stages
				// clone it under the same parent.
				if (m_unit_list.Count == 0)
				{
					m_unit_list.Add(GQNode);
				}
				else if (m_unit_list.Count <= count)
				{
					GameObject go = (GameObject)GameObject.Instantiate(GQNode.gameObject);
					go.transform.parent = GQNode.transform.parent;
					go.transform.localScale = GQNode.transform.localScale;
					m_unit_list.Add(go.GetComponent<GQNode>());
				}
				int star = 0;
				// The last matching entry's value wins; a stage with no entry gets 0 stars.
				for (int j = 0; j < m_info.stage.Count; j++)
				{
					if (m_info.stage[j].k == jDstage.id)
					{
						star = m_info.stage[j].v;
					}
				}
				m_unit_list[count].gameObject.SetActive(true);
				m_unit_list[count].SetInfo(count, jDstage.id, star);

				// Prefers an anchor such as S0/Node2, for the third stage of the first story, and
				// falls back to the grid formula when the anchor is missing.
				var pos_nd = PathRoot.transform.FindChild("S" + Single<RiskState>.Instance.GetCurStoryIndex() + "/Node" + count);
				if (pos_nd != null){
					m_unit_list[count].transform.position = pos_nd.transform.position;
				}else{
					m_unit_list[count].transform.localPosition = new Vector3((jDstage.ui_x - 1) * mScale.x, (jDstage.ui_y - 1) * mScale.y, 0f) + mOffset;
				}
				m_unit_list[count].transform.localScale = Vector3.one;
				count++;
			}
		}
		// Hides and unlinks pool nodes beyond this story's stage count.
		for (int i = count; i < m_unit_list.Count; i++)
		{
			m_unit_list[i].gameObject.SetActive(false);
			m_unit_list[i].SetFront(null);
		}
		// Links each node to the one before it (the first to none) and animates only a node whose
		// stage IsTopStage reports.
		for (int i = 0; i < count; i++)
		{
			if (i == 0)
			{
				m_unit_list[i].SetFront(null);
			}else{
				m_unit_list[i].SetFront(m_unit_list[i - 1]);
			}
			if (Single<RiskState>.Instance.IsTopStage(m_unit_list[i].GetStageId()) == true)
			{
				m_unit_list[i].SetAni(true);
			}else{
				m_unit_list[i].SetAni(false);
			}
		}
		m_box_effect_root.SetActive(Single<RiskState>.Instance.CheckNotification(Single<RiskState>.Instance.GetCurStoryId()));
		if (count > 1)
		{
			for (int i = count - 1; i < mLineGoList.Count; i++)
			{
				mLineGoList[i].SetActive(false);
			}
		}
		mAwardLabel.text = m_info.story.star + "/" + maxStar;
		RefreshArrowBtn();
		AfterRefreshView();
		// Opens the detail page only after layout, so DetailOpenDel reads the freshly set m_info.
		if (showDetailPage)
		{
			showDetailPage = false;
			GameCore.UIHandler.Instance.ShowPage("RiskDetailPage", DetailOpenDel);
		}
		// Debug map run: the first pass starts at DebugRunMapInitId and later passes move to the
		// next stage. If that stage exists and power covers its first cost, a challenge request is
		// sent and DebugOnChanllenge starts the fight.
		if (DebugConfiger.GetSingle().RunMap() || DebugConfiger.GetSingle().IsBMap())
		{
			if (Single<FightState>.Instance.DebugRunMapId == 0)
			{
				Single<FightState>.Instance.DebugRunMapId = Single<FightState>.Instance.DebugRunMapInitId;
			}
			else
			{
				Single<FightState>.Instance.DebugRunMapId = Single<RiskState>.Instance.GetNextStage(Single<FightState>.Instance.DebugRunMapId);
			}
			if (StaticDatar.G.m_stage_dic.ContainsKey(Single<FightState>.Instance.DebugRunMapId))
			{
				this.m_stage = StaticDatar.G.m_stage_dic[Single<FightState>.Instance.DebugRunMapId];
				if (!GameInfo.CheckResource(CostResourceType.Power, this.m_stage.power[0]))
				{
					return;
				}
				NetworkArgument networkArgument = new NetworkArgument();
				networkArgument.AddParam("$id", GameInfo.Cookie);
				networkArgument.AddParam("id", this.m_stage.id.ToString());
				NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_RISK_STAGE_CHALLENGE, networkArgument, new NetworkCallback(DebugOnChanllenge));
			}
		}
	}

	/// <summary>
	/// Both arrows hide during a switch. Otherwise the last story hides the right arrow and the
	/// first hides the left. A single story matches the first check, so it shows only the left
	/// arrow.
	/// </summary>
	private void RefreshArrowBtn(){
		if (m_in_playing){
			btnLeft.gameObject.SetActive(false);
			btnRight.gameObject.SetActive(false);
		}else{
			if (Single<RiskState>.Instance.GetCurStoryIndex() == Single<RiskState>.Instance.GetStoryListNum() - 1)
			{
				btnLeft.gameObject.SetActive(true);
				btnRight.gameObject.SetActive(false);
			}
			else if (Single<RiskState>.Instance.GetCurStoryIndex() == 0)
			{
				btnLeft.gameObject.SetActive(false);
				btnRight.gameObject.SetActive(true);
			}
			else
			{
				btnLeft.gameObject.SetActive(true);
				btnRight.gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Steps back only when a previous story exists; the new story's info loads in Finish.
	/// </summary>
	public void OnTurnLeft()
	{
		if (Single<RiskState>.Instance.GetCurStoryIndex() > 0)
		{
			Single<RiskState>.Instance.StepStory(false);
			ChangeAni(false);
		}
	}

	/// <summary>
	/// Completion callback of the cross-out animation; reloads info for the story that StepStory
	/// selected.
	/// </summary>
	private void Finish()
	{
		RefreshStoryInfo();
	}
	
	/// <summary>
	/// Turns the world off whenever the page is disabled; cg_finish_del turns it back on.
	/// </summary>
	private void OnDisable () {
		World.GetSingle().SetWorld(false);
	}
	
	/// <summary>
	/// Moves forward only when a next story exists and the current index is below GetTopStoryIndex.
	/// The current story's ulv must not exceed the player's level, or a popup shows it. At or past
	/// the top story, a chapter-limit popup shows the current index plus one.
	/// </summary>
	public void OnTurnRight()
	{
		if (Single<RiskState>.Instance.GetCurStoryIndex() < Single<RiskState>.Instance.GetStoryListNum() - 1)
		{
			if (Single<RiskState>.Instance.GetCurStoryIndex() < Single<RiskState>.Instance.GetTopStoryIndex())
			{
				if (Single<RiskState>.Instance.GetCurStory().ulv > GameInfo.UserInfo.Level)
				{
					GameCore.UIHandler.Instance.ShowPopView(StaticDataMgr.GetStr("StoryLevelLimit", Single<RiskState>.Instance.GetCurStory().ulv), -1f);
				}
				else
				{
					Single<RiskState>.Instance.StepStory(true);
					ChangeAni(true);
				}
			}
			else
			{
				GameCore.UIHandler.Instance.ShowPopView(StaticDataMgr.GetStr("ZhangJieLimit", Single<RiskState>.Instance.GetCurStoryIndex() + 1), -1f);
			}
		}
	}

	public void AwardB()
	{
		GameCore.UIHandler.Instance.ShowPage("RiskAwardPage&" + Single<RiskState>.Instance.GetCurStoryId());
	}

	/// <summary>
	/// The hero-mode level label, taken from system-open entry 2, is shown only while the player's
	/// level is below it.
	/// </summary>
	private void RefreshMode()
	{
		if (GameInfo.UserInfo.Level >= StaticDatar.G.m_SystemOpen_dic[2].lv)
		{
			Utility.SetColor(mNormalGo.transform, Color.white, true);
			Utility.SetColor(mHeroGo.transform, Color.gray, true);
			m_hero_limit_label.enabled = false;
		}
		else
		{
			Utility.SetColor(mNormalGo.transform, Color.white, true);
			Utility.SetColor(mHeroGo.transform, Color.gray, true);
			m_hero_limit_label.text = "Lv " + StaticDatar.G.m_SystemOpen_dic[2].lv;
			m_hero_limit_label.enabled = true;
		}
		m_title_back_sprite.spriteName = "common_titlebg";
	}
	
	/// <summary>
	/// Length in seconds of the story switch lock, counted down in Update.
	/// </summary>
	private const float m_in_playing_time = 1.1f;
	
	/// <summary>
	/// Like ChangeAni, but the direction is forward when storyId is above the current story id. The
	/// flower comes from storyId's story while the mini map stays the current story's.
	/// </summary>
	public void ChangeAniById(int storyId){
		JDstory story = StaticDatar.GetSingle().m_story_dic.GetElement(storyId);
		World.GetSingle().Play(Single<RiskState>.Instance.GetCurStory().mini_map, story.flower, false, storyId > Single<RiskState>.Instance.GetCurStoryId());
		m_in_playing = true;
		m_in_playing_tick = m_in_playing_time;
		m_cross_out_ani.Play(Finish);
		m_cross_in_ani.Play(null);
		m_cross_ani.Play(null);
		RefreshArrowBtn();
	}

	/// <summary>
	/// The caller has already stepped the story. This sets the lock and plays the three cross
	/// animations; only the out animation's completion calls Finish to load the info.
	/// </summary>
	public void ChangeAni(bool _dir)
	{
		World.GetSingle().Play(Single<RiskState>.Instance.GetCurStory().mini_map, Single<RiskState>.Instance.GetCurStory().flower, false, _dir);
		m_in_playing = true;
		m_in_playing_tick = m_in_playing_time;
		m_cross_out_ani.Play(Finish);
		m_cross_in_ani.Play(null);
		m_cross_ani.Play(null);
		RefreshArrowBtn();
	}

	/// <summary>
	/// Parses "stageId&amp;itemId" and returns an empty string when the first part is not a number.
	/// The queue keeps only the last two of the entry stage and later same-level stages, up to
	/// TopNormStageID, that give itemId. For example, entry E with matches A, B and C yields B,
	/// then C.
	/// </summary>
	public static string CheckIn(string arg){
		int itemId = 0;
		int Index = 0;
		string[] args = arg.Split(new char[]
		                          {
			'&'
		});
		if (args.Length >= 1 && !int.TryParse(args[0], out Index))
		{
			return string.Empty;
		}
		if (args.Length >= 2)
		{
			int.TryParse(args[1], out itemId);
		}
		Queue<JDstage> jds = new Queue<JDstage>();
		JDstage enterStage = StaticDatar.G.m_stage_dic.GetElement(Index);
		jds.Enqueue(enterStage);
		bool addless = enterStage.level == 0;
		int topStageId = 0;
		
		{
			topStageId = Single<RiskState>.Instance.TopNormStageID;
		}
		// Stages are searched only with an item given and an entry stage below the top normal
		// stage.
		if (itemId != 0 && Index < topStageId)
		{
			for (int i = 0; i < StaticDatar.G.m_stage_list.Count; i++)
			{
				JDstage stage = StaticDatar.G.m_stage_list[i];
				if (stage.id > topStageId)
				{
					break;
				}
				if (stage.id > enterStage.id && stage.level == enterStage.level)
				{
					if(stage.item.Any(item=> item.key == itemId))					               
					{
						if (jds.Count >= 2)
						{
							jds.Dequeue();
						}
						jds.Enqueue(stage);
						continue;
					}
					else
					{
						// Otherwise it searches each item's group, if one exists. On a hit, j is
						// moved past the end so the stage is queued only once.
						for (int j = 0; j < stage.item.Count; j++)
						{
							int key = stage.item[j].key;
							JDitemGroup jDitemGroup = (StaticDatar.G.m_itemGroup_dic.ContainsKey(key)) ? StaticDatar.G.m_itemGroup_dic[key] : null;
							if (jDitemGroup == null)
							{
								continue;
							}
							for (int k = 0; k < jDitemGroup.Coll.Count; k++)
							{
								if (jDitemGroup.Coll[k].key == itemId)
								{
									if (jds.Count >= 2)
									{
										jds.Dequeue();
									}
									jds.Enqueue(stage);
									j = stage.item.Count;
									break;
								}
							}
						}
					}
				}
			}
		}

		string str = "";
		
		// Each entry is "true" or "false" from StageCanEnter, then the name and id joined by '&',
		// and entries are joined by '#', as in "true&Name&101#false&Name&105".
		for (int i = 0; i < jds.Count; i++)
		{
			JDstage jDstage = jds.ElementAt(i);
			str += Single<RiskState>.Instance.StageCanEnter(jDstage.id) ? "true" : "false";
			str += "&";
			str += jDstage.name;
			str += "&";
			str += jDstage.id.ToString();
			if (i != jds.Count - 1)
			{
				str += "#";
			}
		}
		return str;
	}
}
