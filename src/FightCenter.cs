/*
 * Runs one battle from setup to exit, driven by Unity's per-frame Update. Play resets memory and
 * optionally waits a delay. RealBegin then resets the shared fight state, picks a time limit per
 * mode and loads the scene asynchronously. FightSceneDel then starts a step counter that Update
 * advances by one table or preload job per frame, with progress filling from 0.4 to 0.8. A short
 * end countdown finishes the bar and starts the battle. QuitFight sends the result for the current
 * mode, and MsgRespone and Lobby release the fight and route back through JumpBack to the matching
 * menu page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;
using NetworkFrame;
using CodeStage.AntiCheat.ObscuredTypes;

public class FightCenter : MonoBehaviour {
	private FightType m_temp_fight_type = FightType.IDLE;
	/// <summary>
	/// Seconds left before RealBegin runs; -1 means no delayed start is pending, and any positive
	/// value is counted down in Update.
	/// </summary>
	private ObscuredFloat m_delay_tick = -1;
	private ObscuredFloat m_load_guid_tick = 0;
	/// <summary>
	/// Seconds left of the end-of-loading countdown; -1 means idle. Set only when m_load_step
	/// reaches 16.
	/// </summary>
	private float m_end_tick = -1;
	/// <summary>
	/// Monster ids whose skills were already collected during LoadFx. It is shared with FxFecth so
	/// that a summon effect calling a monster already seen does not recurse into it again.
	/// </summary>
	private List<int> m_preloaded_monster_list = new List<int>();
	/// <summary>
	/// Loading step counter: -1 before the scene is ready, 0 to 13 for static table parsing, 14 for
	/// effect preloading, 15 for the last preload, 16 to arm the end countdown, and 17 or more
	/// means done.
	/// </summary>
	private int m_load_step = -1;
	private FightType m_type;
	private DateTime m_ltime;
	/// <summary>
	/// Cached instance filled lazily by GetSingle.
	/// </summary>
	private static FightCenter m_single = null;

	private const float mc_load_guid_time = 1;
	private const float mc_end_time = 1;
	private const float mc_quick_end_time = 0.5f;
	/// <summary>
	/// Progress bar share for the scene load: 0 to 0.4 of the bar.
	/// </summary>
	private const float mc_secne_bar_max = 0.4f;
	/// <summary>
	/// Upper end of the step-driven share of the bar; steps fill 0.4 to 0.8, and the end countdown
	/// fills 0.8 to 1.
	/// </summary>
	private const float mc_other_bar_max = 0.8f;
	/// <summary>
	/// Step value at which Update stops parsing and arms the end countdown; LoadStepCheck also
	/// divides by it, so each step is worth 1/16 of the 0.4 middle share.
	/// </summary>
	private const int mc_load_max_step = 16;

	/// <summary>
	/// Finds the scene's FightCenter on first call and caches it; if none exists the search runs
	/// again on every call and null is returned.
	/// </summary>
	public static FightCenter GetSingle () {
		if (m_single == null) {
			m_single = FindObjectOfType<FightCenter>();
		}
		return m_single;
	}
	
	/// <summary>
	/// Runs four independent checks each frame in a fixed order: delayed start, end countdown,
	/// scene progress, then one loading step. Only one load step runs per frame, which spreads the
	/// table parsing over at least 17 frames.
	/// </summary>
	void Update () {
		// When the delay set by Play runs out it is reset to -1 before RealBegin, so the start
		// fires only once.
		if (m_delay_tick > 0) {
			m_delay_tick -= Time.deltaTime;
			if (m_delay_tick <= 0) {
				m_delay_tick = -1;
				RealBegin();
			}
		}
		// End countdown armed at step 16. When it expires, socket fights report 100 percent to the
		// online peer, and local fights close the loader and start the battle themselves.
		if (m_end_tick > 0) {
			m_end_tick -= Time.deltaTime;
			if (m_end_tick <= 0) {
				m_end_tick = -1;
				if (Single<FightState>.Instance.NeedSocket()) {
					OnlineMgr.GetSingle().SendMyPross(100);
				} else {
					m_load_control.UpdateProgress(1);
					Single<UIHandler>.Instance.HideControl("LoaderControl");
					// When a countdown is shown, the battle start time is pushed five seconds past
					// the server clock; otherwise it starts at the current server time.
					if (Single<FightState>.Instance.NeedShowTimeDown())
						God.GetSingle().Go(FightServerTimer.Now.AddSeconds(5));
					else
						God.GetSingle().Go(FightServerTimer.Now);
				}
			} else {
				// Local fights only: moves the bar across the last 0.2 as the countdown drains,
				// e.g. with 0.25 s left the bar shows 0.8 + 0.5 × 0.2 = 0.9.
				if (!Single<FightState>.Instance.NeedSocket()) {
					m_load_control.UpdateProgress(mc_other_bar_max + ((1 - m_end_tick / mc_quick_end_time)) * (1 - mc_other_bar_max));	
				}
			}
		}

		// While the scene loads, the scene manager's 0 to 1 progress is scaled to the first 0.4 of
		// the bar; socket fights skip the bar because m_load_control is only created for local
		// fights.
		if (m_loading_scene) {
			if (!Single<FightState>.Instance.NeedSocket())
				m_load_control.UpdateProgress(Single<SceneMgr>.Instance.Progress * mc_secne_bar_max);
		}
		// Dispatches on the step counter; every branch except the last calls LoadStepCheck, which
		// advances the counter, so each frame moves one step forward.
		if (m_load_step >= 0 && m_load_step < 14) {
			ParseStaticData ();
		} else if (m_load_step == 14) {
			LoadFx();
		} else if (m_load_step == 15) {
			OtherPreLoad();
		} else if (m_load_step == mc_load_max_step) {
			if (Single<FightState>.Instance.NeedSocket()) 
				m_end_tick = mc_end_time;
			else
				m_end_tick = mc_quick_end_time;
			m_load_step ++;
		}
	}

	private LoaderControl mLoader;
	private GameObject m_fight_mgr;

	/// <summary>
	/// Loader UI component assigned inside the ShowControl callback in RealBegin; it is only
	/// created when NeedSocket is false, so every use is guarded by that same check.
	/// </summary>
	private LoaderControl m_load_control;

	/// <summary>
	/// True from the async scene load request until FightSceneDel runs, so Update knows when to
	/// mirror scene progress.
	/// </summary>
	private bool m_loading_scene = false;

	/// <summary>
	/// Resets all per-battle state held by the FightState, UnderState and ZhanChangState singletons
	/// before loading the battle scene. Fields such as CurrentStar, UsedTime, player id counters
	/// and sync error counts must be cleared here because those singletons outlive each fight.
	/// </summary>
	private void RealBegin () {
		SyncDef.Init();
		Single<TimeChecker>.Instance.StartCheck();
		Single<FightState>.Instance.CurrentStar = 3;
		Single<FightState>.Instance.UsedTime = 0;

		Single<FightState>.Instance.LeftPlayerId = R3Def.mc_left_id_begin;
		Single<FightState>.Instance.RightPlayerId = R3Def.mc_right_id_begin;
		Single<FightState>.Instance.currentFightType = m_type;
		Single<FightState>.Instance.KillGoblin = false;

		Single<FightState>.Instance.MosnterGroupIdList.Clear();
		Single<FightState>.Instance.MoveSyncErrorNum = 0;
		Single<FightState>.Instance.NetSyncErrorNum = 0;
		Single<UnderState>.Instance.UnderBossNetReady = false;
		Single<UnderState>.Instance.UnderBossReady = false;
		Single<UnderState>.Instance.UnderKillBossNum = 0;
		Single<UnderState>.Instance.fail = false;
		Single<UnderState>.Instance.items.Clear();
		Single<UnderState>.Instance.gb = Single<UnderState>.Instance.exp = 0;
		Single<UnderState>.Instance.fail = false;
		Single<FightState>.Instance.CurrentTarget = null;
		Single<FightState>.Instance.CurrentFocus = null;
		Single<FightState>.Instance.GetBaoXiangList.Clear();
		Single<FightState>.Instance.roll_award_list = null;
		Single<FightState>.Instance.BossDmg = 0;
	
		// The resource list is kept at three entries or more: if it holds fewer than three, three
		// zeros are appended; otherwise every existing entry is zeroed in place.
		if (Single<ZhanChangState>.Instance.res_list.Count < 3) {
			Single<ZhanChangState>.Instance.res_list.Add(0);
			Single<ZhanChangState>.Instance.res_list.Add(0);
			Single<ZhanChangState>.Instance.res_list.Add(0);
		} else {
			for (int i = 0; i < Single<ZhanChangState>.Instance.res_list.Count;i ++) {
				Single<ZhanChangState>.Instance.res_list[i] = 0;
			}
		}
		if (Single<FightState>.Instance.starList == null) {
			//没有收到消息，就给一个默认
			Single<FightState>.Instance.starList = new List<int>();
			Single<FightState>.Instance.starList.Add(100);
			Single<FightState>.Instance.starList.Add(300);
			Single<FightState>.Instance.starList.Add(3000);
		}
		// Chooses the time limit by mode. Most modes read an integer from a base config entry,
		// while CLUB_FUBEN, WORLD_TREE, CLUB_POINT and STORY take it from other sources, and any
		// unlisted mode gets -1.
		if (m_type == FightType.WORLDBOSS) {
			Single<FightState>.Instance.LimitTime = int.Parse(StaticDatar.G.m_base_dic["world_boss_time"].val);
		} else if (m_type == FightType.CLUB_TASK) {
			Single<FightState>.Instance.LimitTime = int.Parse(StaticDatar.G.m_base_dic["gong_hui_task_time"].val);
		} else if (m_type == FightType.CLUB_FUBEN) {
			// The stage limit is scaled by 0.001 and truncated, e.g. 180000 becomes 180.
			Single<FightState>.Instance.LimitTime = (int)(Single<UnionInfo>.Instance.fubenState.Stage.limit_time * 0.001f);
		} else if (m_type == FightType.WORLD_TREE) {
			// World tree rows are keyed by difficulty × 10000 + stage id, e.g. difficulty 2 and
			// stage 15 give key 20015; a missing key throws.
			JDwtree wtreeData = StaticDatar.GetSingle().m_wtree_dic[WorldTreeHelper.CurDifficulty * 10000 + WorldTreeHelper.CurFightStageId];
			Single<FightState>.Instance.LimitTime = wtreeData.time;
		} else if (m_type == FightType.ZHANCHANG) {
			Single<FightState>.Instance.LimitTime = int.Parse(StaticDatar.G.m_base_dic["zhan_chang_time"].val);
		} else if (m_type == FightType.JUEDOU) {
			Single<FightState>.Instance.LimitTime = int.Parse(StaticDatar.G.m_base_dic["jue_dou_time"].val);
		} else if (m_type == FightType.ARENA || m_type == FightType.ARENA_ROBOT || m_type == FightType.ARENA3) {
			Single<FightState>.Instance.LimitTime = int.Parse(StaticDatar.G.m_base_dic["jjc_time"].val);
		} else if (m_type == FightType.CLUB_POINT) {
			Single<FightState>.Instance.LimitTime = StaticDatar.G.m_club_dic["clubWarBattleTime"].val;
		} else if (m_type == FightType.OFFLINE_PVP) {
			Single<FightState>.Instance.LimitTime = int.Parse(StaticDatar.G.m_base_dic["zsd_time"].val);
		} else if (m_type == FightType.STORY)
			Single<FightState>.Instance.LimitTime = Single<FightState>.Instance.starList[2];
		else if (m_type == FightType.TREASURE_CAVE) {
			Single<FightState>.Instance.LimitTime = int.Parse(StaticDatar.G.m_base_dic["bzdx_time"].val);
		} else if (m_type == FightType.UNDER) {
			Single<FightState>.Instance.LimitTime = int.Parse(StaticDatar.G.m_base_dic["under_time"].val);
		} else
			Single<FightState>.Instance.LimitTime = -1;
		// Only the ZHANCHANG mode plays in the resource mode, with its cap read from the battle
		// base table; every other mode is set to normal play.
		if (m_type == FightType.ZHANCHANG) {
			Single<FightState>.Instance.currentGamePlay = GamePlayeMode.RES;
			Single<FightState>.Instance.GamePlayResMax = StaticDatar.G.m_battleBase_dic["TowerMaxRes"].val;
		} else
			Single<FightState>.Instance.currentGamePlay = GamePlayeMode.NORMAL;

		// Looks up the same world tree row as the time limit above and plays its camera effect
		// only when one is named.
		if (m_type == FightType.WORLD_TREE) {
			JDwtree wtreeData = StaticDatar.GetSingle().m_wtree_dic[WorldTreeHelper.CurDifficulty * 10000 + WorldTreeHelper.CurFightStageId];
			if (!string.IsNullOrEmpty(wtreeData.camera_fx))
				MainCamera.GetSingle().PlaySceneFx(wtreeData.camera_fx);
		}

		World.GetSingle().SetWorld(false);

		if (DebugConfiger.GetSingle().RunMap())
			Single<FightState>.Instance.IsWantAutoFight = true;

		// Only local fights show the loader; the callback runs when the control is ready, so
		// m_load_control is not set until then.
		if (!Single<FightState>.Instance.NeedSocket())
			Single<UIHandler>.Instance.ShowControl("LoaderControl", (GameObject go) =>{
							m_load_control = go.GetComponent<LoaderControl>();
							m_load_control.UpdateProgress(0);

							Debug.Log(m_load_control == null);
			});

		// The flag is raised before the load call so Update starts mirroring progress right away;
		// FightSceneDel clears it when the scene is ready.
		m_loading_scene = true;
		//异步加载场景
		Single<SceneMgr>.Instance.LoadAsync(Single<FightState>.Instance.Scene, FightSceneDel, false, false, false);
		// The menu scene is released and hidden while the battle loads; JumpBack re-enables it on
		// exit.
		MonoSingle<UIScene>.Instance.Release();
		MonoSingle<UIScene>.Instance.gameObject.SetActive(false);
	}

	/// <summary>
	/// Callback run when the battle scene has loaded. It builds base skills for every non-monster
	/// hero on both sides, applies quality settings to scene objects, shows the fight page, creates
	/// the fight manager once and starts the step loading by setting m_load_step to 0.
	/// </summary>
	private void FightSceneDel () {
		for (int i = 0; i < Single<FightState>.Instance.LeftHeroList.Count; i ++) {
			R3HeroInfo hero = Single<FightState>.Instance.LeftHeroList[i];
			if (!hero.IsMonster()) {
				hero.BuildBaseSkill();
			} 
		}
		
		if (Single<FightState>.Instance.RightHeroList != null) {
			for (int i = 0; i < Single<FightState>.Instance.RightHeroList.Count; i ++) {
				R3HeroInfo hero = Single<FightState>.Instance.RightHeroList[i];
				if (!hero.IsMonster()) {
					hero.BuildBaseSkill();
				}
			}
		}

		m_loading_scene = false;
		Single<FightState>.Instance.mc_fx_gid = 0;

		// The effects root is searched under both lower and upper case names; if neither exists,
		// no quality toggle is applied.
		GameObject temp_level_gameobject = GameObject.Find("effects");
		if(temp_level_gameobject == null)
			 temp_level_gameobject = GameObject.Find("Effects");
		if (temp_level_gameobject != null) {
			if (Config.Quality == GameCore.QUALITY.HIGH) {
				temp_level_gameobject.SetActive(true);
			} else {
				temp_level_gameobject.SetActive(false);
			}
		}

		// High-detail art shows only at HIGH quality, while the mid-detail group below shows at
		// any quality except LOW.
		GameObject temp_high_gameobject = GameObject.Find("Artist/High");
		if (temp_high_gameobject != null) {
			temp_high_gameobject.SetActive(Config.Quality == GameCore.QUALITY.HIGH);
		}

		GameObject temp_mid_gameobject = GameObject.Find("Artist/Mid");
		if (temp_mid_gameobject != null) {
			temp_mid_gameobject.SetActive(Config.Quality != GameCore.QUALITY.LOW);
		}
			
		//打开闭幕
		Single<UIHandler>.Instance.ShowPage("FightPage");

		// The fight manager object is created once and parented under this object, so later fights
		// reuse the same instance.
		if (m_fight_mgr == null) {
			m_fight_mgr = ResMgr.GetSingle().GetUnitGlobal("FightMgr");
			m_fight_mgr.transform.parent = this.transform;
		}

		God.GetSingle().Begin();

		// Starting at 0 hands control to Update, which runs the first table parse on the next
		// frame.
		m_load_step = 0;
	}

	/// <summary>
	/// Advances the step and reports progress between 0.4 and 0.8. For example, after step 8 the
	/// value is 0.4 + 8/16 × 0.4 = 0.6.
	/// </summary>
	private void LoadStepCheck () {
        m_load_step ++;
        // The float cast on the step count keeps the division from truncating to zero.
        float temptime = mc_secne_bar_max + (m_load_step / (float)mc_load_max_step) * (mc_other_bar_max - mc_secne_bar_max);
        if (Single<FightState>.Instance.NeedSocket()) {
        	// Socket fights send the percent with random jitter; Range with int bounds excludes
        	// the upper one, so step 8 sends a value from 50 to 69.
        	OnlineMgr.GetSingle().SendMyPross((int)(temptime * 100) + UnityEngine.Random.Range(-10,10));
        } else {
        	m_load_control.UpdateProgress(temptime);
        }
    }

    /// <summary>
    /// Step 15 does no work of its own and only advances the counter and progress.
    /// </summary>
    private void OtherPreLoad () {
       LoadStepCheck();
    }
	
	/// <summary>
	/// Runs one static data preparation call per step (0 to 13) so the work is split across frames;
	/// any other step value only advances the counter.
	/// </summary>
	private void ParseStaticData () {
		switch (m_load_step) {
			case 0:
			StaticDatar.G.NSkillEffectDamage_Pre();
			break;
			case 1:
			StaticDatar.G.NSkillEffectFly_Pre();
			break;
			case 2:
			StaticDatar.G.NSkillEffectFx_Pre();
			break;
			case 3:
			StaticDatar.G.NSkill_Pre();
			break;
			case 4:
			StaticDatar.G.NSkillEffectGround_Pre();
			break;
			case 5:
			StaticDatar.G.NSkillEffectMove_Pre();
			break;
			case 6:
			StaticDatar.G.NSkillEffectSpe_Pre();
			break;
			case 7:
			StaticDatar.G.NSkillEffectSe_Pre();
			break;
			case 8:
			StaticDatar.G.AiDialog_Pre();
			break;
			case 9:
			StaticDatar.G.Monster_Pre();
			break;
			case 10:
			StaticDatar.G.NSkillEffectOther_Pre();
			break;
			case 11:
			StaticDatar.G.NBufferXDamage_Pre();
			break;
			case 12:
			StaticDatar.G.NSkillEffectAni_Pre();
			break;
			case 13:
			StaticDatar.G.AiBehaviorTree_Pre();
			break;
			default:
			break;
		}
		LoadStepCheck();
	}
	
	/// <summary>
	/// Step 14: gathers every effect id reachable from both teams' skills, their god skills, the
	/// forced-guide helper hero and every monster placed on the map, then preloads each distinct
	/// effect file. It clears m_preloaded_monster_list first so monsters from a previous fight are
	/// scanned again.
	/// </summary>
	private void LoadFx () {
		m_preloaded_monster_list.Clear();
		List<int> _fx_list = new List<int>();
		for (int i = 0; i < Single<FightState>.Instance.LeftHeroList.Count; i ++) {
			R3HeroInfo hero = Single<FightState>.Instance.LeftHeroList[i];
			for (int j = 0; j < hero.skill_list.Count; j ++) {
				R3FightSkillInfo skill = hero.skill_list[j];
                int fw_id = skill.fw;
                int pos = 0;
                // Linear search for the skill's fw entry to get its pos; if no entry matches, pos
                // stays 0 and the first sub-entry of the skill is used.
                for (int w = 0; w < StaticDatar.G.m_NSkillFw_list.Count; w ++) {
                    JDNSkillFw fw = StaticDatar.G.m_NSkillFw_list[w];
                    if (fw.id == fw_id) {
                        pos = fw.pos;
                        break;
                    }
                }
				// Throws if the skill id is missing from the skill table or pos is out of range
				// for its Coll list.
				JDNSkillSub sdata = StaticDatar.G.m_NSkill_dic[skill.id].Coll[pos];
				FxFetch(_fx_list, sdata);
			}
			if (hero.god_list != null && hero.god_list.Count > 0) {
				for (int i_god = 0; i_god < hero.god_list.Count; i_god ++) {
					R3GirlGodInfo god = hero.god_list[i_god];
					// Pet rank rows are keyed by god id × 1000 + rank, e.g. id 12 at rank 3 gives
					// 12003; the skill is picked by hero.jd.id - 1, so jd.id 1 takes the first
					// entry.
					int _key = god.id * 1000 + god.rank;
					int skill_id = StaticDatar.G.m_petRank_dic[_key].skill[hero.jd.id - 1];
					JDNSkill sdata = StaticDatar.GetSingle().m_NSkill_dic[skill_id];
					FxFetch(_fx_list, sdata.Coll[0]);
				}
			}
		}
		if (Single<FightState>.Instance.RightHeroList != null) {
			for (int i = 0; i < Single<FightState>.Instance.RightHeroList.Count; i ++) {
				R3HeroInfo hero = Single<FightState>.Instance.RightHeroList[i];
				for (int j = 0; j < hero.skill_list.Count; j ++) {
					R3FightSkillInfo skill = hero.skill_list[j];
                    int fw_id = skill.fw;
                    int pos = 0;
                    for (int w = 0; w < StaticDatar.G.m_NSkillFw_list.Count; w ++) {
                        JDNSkillFw fw = StaticDatar.G.m_NSkillFw_list[w];
                        if (fw.id == fw_id) {
                            pos = fw.pos;
                            break;
                        }
                    }
					JDNSkillSub sdata = StaticDatar.G.m_NSkill_dic[skill.id].Coll[pos];
					FxFetch(_fx_list, sdata);
				}
				if (hero.god_list != null && hero.god_list.Count > 0) {
					for (int i_god = 0; i_god < hero.god_list.Count; i_god ++) {
						R3GirlGodInfo god = hero.god_list[i_god];
						int _key = god.id * 1000 + god.rank;
						int skill_id = StaticDatar.G.m_petRank_dic[_key].skill[hero.jd.id - 1];
						JDNSkill sdata = StaticDatar.GetSingle().m_NSkill_dic[skill_id];
						FxFetch(_fx_list, sdata.Coll[0]);
					}
				}
			}
		}
		// Only during the forced guide on the configured guide boss stage; the stage id is
		// compared as a string against the config value.
		if (Single<GuideCenter>.Instance.IsInForceGuide && Single<RiskState>.Instance.CurrentStageID.ToString() == StaticDatar.G.m_base_dic["GuideBossGKID"].val) {
			Debug.Log("Fetch come hero skill");
			JDGuideHero comehero = StaticDatar.GetSingle().m_GuideHero_dic[(int)GameInfo.UserInfo.Occupation];
			for (int skill_index = 0; skill_index < comehero.skill.Count; skill_index ++) {
				// A -1 in the guide hero's skill list skips that slot.
				if (comehero.skill[skill_index] == -1) {
					continue;
				}
				R3FightSkillInfo skill = new R3FightSkillInfo();
				// Skill ids are built as occupation × 10000 + slot + 1, e.g. occupation 2 and slot
				// 0 give 20001. The slot value picks the Coll entry directly, without the fw
				// lookup used for heroes.
				skill.id = (int)GameInfo.UserInfo.Occupation * 10000 + skill_index + 1;
				skill.fw = comehero.skill[skill_index];
				skill.lv = 1;
				JDNSkillSub sdata = StaticDatar.G.m_NSkill_dic[skill.id].Coll[skill.fw];
				FxFetch(_fx_list, sdata);
			}
		}
		MapEditInfo mei = God.GetSingle().GetMap();
		for(int i = 0; i < mei.area_list.Length; i ++) {
			MmArea mea = mei.area_list[i];
			for (int j = 0; j < mea.monster_node_list.Length; j ++) {
				MmMonsterNode mmon = mea.monster_node_list[j];
				// Each positive monster id is scanned once per fight. Unknown monsters are
				// skipped, and monster skills missing from the skill table only log a warning
				// instead of throwing.
				if (mmon.id > 0 && !m_preloaded_monster_list.Contains(mmon.id)) {
					m_preloaded_monster_list.Add(mmon.id);
					if (StaticDatar.G.m_Monster_dic.ContainsKey(mmon.id)) {
						for (int k = 0; k < StaticDatar.G.m_Monster_dic[mmon.id].skill.Count; k ++) {
							int m_skill_id = StaticDatar.G.m_Monster_dic[mmon.id].skill[k];
							if (m_skill_id > 0) {
								if (StaticDatar.GetSingle().m_NSkill_dic.ContainsKey(m_skill_id)) {
									JDNSkill sdata = StaticDatar.GetSingle().m_NSkill_dic[m_skill_id];
									FxFetch(_fx_list, sdata.Coll[0]);
								} else {
									Debug.LogWarning("林工注意，怪物"+ mmon.id +"技能:"+ m_skill_id +"为空");
								}
							}
						}
					}
				}
			}
		}
		
		//Pre Load
		Vector3 _pt = MainCamera.GetSingle().mCamera.transform.position + MainCamera.GetSingle().mCamera.transform.forward * 500f;
		// Effects are spawned at a point 500 units in front of the camera. Ids of zero or less and
		// ids without a file entry are skipped here, so the list may safely hold such values from
		// FxFecth.
		for (int i = 0; i < _fx_list.Count; i ++) {
			if (_fx_list[i] > 0) {
				if (StaticDatar.G.m_NSkillEffectFx_dic.ContainsKey(_fx_list[i])) {
					FxMgr.GetSingle().PreLoadFx(StaticDatar.G.m_NSkillEffectFx_dic[_fx_list[i]].file_name, _pt);
				}
			}
		}
		//召怪
		FxMgr.GetSingle().PreLoadFx("Normal_guaiwu_zhaohuan", _pt);
		//gold
		FxMgr.GetSingle().PreLoadFx("Normal_fight_gold", _pt);
		LoadStepCheck();
	}
	
	/// <summary>
	/// Recursively collects displayable effect ids for one effect id into _fx_list. The id is
	/// checked against every effect table, since one id can appear in several, and the method
	/// follows hit, follow, miss, crit, finish, summon, trap and buff links. Contains checks keep
	/// the list free of duplicates, and ids of zero or less return at once.
	/// </summary>
	private void FxFecth(List<int> _fx_list, int _effect_id) {
		if (_effect_id <= 0) return;
		// An id is added directly only when it names an entry in the effect file table; ids that
		// appear only in other tables just feed recursion.
		if (StaticDatar.G.m_NSkillEffectFx_dic.ContainsKey(_effect_id) && !_fx_list.Contains(_effect_id)) {
			_fx_list.Add(_effect_id);
		}
		if (StaticDatar.G.m_NSkillEffectDamage_dic.ContainsKey(_effect_id)) {
			JDNSkillEffectDamage _data = StaticDatar.G.m_NSkillEffectDamage_dic[_effect_id];
			// hit_fx is added without a positive check; the preload loop in LoadFx filters out
			// values of zero or less.
			if (!_fx_list.Contains(_data.hit_fx)) {
				_fx_list.Add(_data.hit_fx);
			}
			for (int i = 0; i < _data.damage_hit_effect.Count; i ++) {
				if (_data.damage_hit_effect[i] > 0) {
					FxFecth(_fx_list, _data.damage_hit_effect[i]);
				}
			}
			if (_data.damage_follow_effect > 0) {
				FxFecth(_fx_list, _data.damage_follow_effect);
			}
			if (_data.damage_miss_effect > 0) {
				FxFecth(_fx_list, _data.damage_miss_effect);
			}
			if (_data.damage_crit_effect > 0) {
				FxFecth(_fx_list, _data.damage_crit_effect);
			}
			if (_data.out_effect > 0) {
				FxFecth(_fx_list, _data.out_effect);
			}
			if (_data.out_spec_effect > 0) {
				FxFecth(_fx_list, _data.out_spec_effect);
			}
			if (_data.kill_effect > 0) {
				FxFecth(_fx_list, _data.kill_effect);
			}
			// A positive buffer type must exist in the buffer table, otherwise the lookup throws;
			// only its fx is collected, with no further recursion.
			if (_data.buffer_type > 0) {
				JDNBuffer _buffer = StaticDatar.G.m_NBuffer_dic[_data.buffer_type];
				if (_buffer.fx > 0 && !_fx_list.Contains(_buffer.fx)) {
					_fx_list.Add(_buffer.fx);
				}
			}
		}
		if (StaticDatar.G.m_NSkillEffectFly_dic.ContainsKey(_effect_id)) {
			JDNSkillEffectFly _data = StaticDatar.G.m_NSkillEffectFly_dic[_effect_id];
			if (_data.fx_id > 0 && !_fx_list.Contains(_data.fx_id)) {
				_fx_list.Add(_data.fx_id);
			}
			if (_data.fx2_id > 0 && !_fx_list.Contains(_data.fx2_id)) {
				_fx_list.Add(_data.fx2_id);
			}
			for (int i = 0; i < _data.hit_effect.Count; i ++) {
				if (_data.hit_effect[i] > 0) {
					FxFecth(_fx_list, _data.hit_effect[i]);
				}
			}
			for (int i = 0; i < _data.hit_team_effect.Count; i ++) {
				if (_data.hit_team_effect[i] > 0) {
					FxFecth(_fx_list, _data.hit_team_effect[i]);
				}
			}
			for (int i = 0; i < _data.back_effect.Count; i ++) {
				if (_data.back_effect[i] > 0) {
					FxFecth(_fx_list, _data.back_effect[i]);
				}
			}
			for (int i = 0; i < _data.back_team_effect.Count; i ++) {
				if (_data.back_team_effect[i] > 0) {
					FxFecth(_fx_list, _data.back_team_effect[i]);
				}
			}
			for (int i = 0; i < _data.finish_list.Count; i ++) {
				SefFinishInfo _info = _data.finish_list[i];
				if (_info != null) {
					for (int j = 0; j < _info.effect.Count; j ++) {
						if (_info.effect[j] > 0) {
							FxFecth(_fx_list, _info.effect[j]);
						}
					}
				}
			}
		}
		if (StaticDatar.G.m_NSkillEffectSaiya_dic.ContainsKey(_effect_id)) {
			JDNSkillEffectSaiya _data = StaticDatar.G.m_NSkillEffectSaiya_dic[_effect_id];
			for (int i = 0; i < _data.effect.Count; i ++) {
				if (_data.effect[i] > 0) {
					FxFecth(_fx_list, _data.effect[i]);
				}
			}
		}
		if (StaticDatar.G.m_NSkillEffectCall_dic.ContainsKey(_effect_id)) {
			JDNSkillEffectCall _data = StaticDatar.G.m_NSkillEffectCall_dic[_effect_id];
			for (int i = 0; i < _data.call_lis.Count; i ++) {
				SkillCallInfo _info = _data.call_lis[i];
				// Summoned monsters are recorded in the shared list before their skills are
				// scanned, which stops a monster that summons itself from recursing forever.
				// Unlike LoadFx, a skill id missing from the skill table throws here.
				if (_info != null && _info.monster > 0 && !m_preloaded_monster_list.Contains(_info.monster)) {
					m_preloaded_monster_list.Add(_info.monster);
					if (StaticDatar.G.m_Monster_dic.ContainsKey(_info.monster)) {
						for (int j = 0; j < StaticDatar.G.m_Monster_dic[_info.monster].skill.Count; j ++) {
							int m_skill_id = StaticDatar.G.m_Monster_dic[_info.monster].skill[j];
							if (m_skill_id > 0) {
								JDNSkill sdata = StaticDatar.GetSingle().m_NSkill_dic[m_skill_id];
								FxFetch(_fx_list, sdata.Coll[0]);
							}
						}
					}
				}
			}
		}
		//trap 召唤 | 雕像
		if (StaticDatar.G.m_NSkillEffectTs_dic.ContainsKey(_effect_id)) { 
			JDNSkillEffectTs _data = StaticDatar.G.m_NSkillEffectTs_dic[_effect_id];
			if (_data.fx_id > 0 && !_fx_list.Contains(_data.fx_id)) {
				_fx_list.Add(_data.fx_id);
			}
			for (int i = 0; i < _data.hit_emey_effect.Count; i ++) {
				if (_data.hit_emey_effect[i] > 0) {
					FxFecth(_fx_list, _data.hit_emey_effect[i]);
				}
			}
			for (int i = 0; i < _data.hit_team_effect.Count; i ++) {
				if (_data.hit_team_effect[i] > 0) {
					FxFecth(_fx_list, _data.hit_team_effect[i]);
				}
			}
		}
		//地刺
		if (StaticDatar.G.m_NSkillEffectGround_dic.ContainsKey(_effect_id)) { 
			JDNSkillEffectGround _data = StaticDatar.G.m_NSkillEffectGround_dic[_effect_id];
			if (_data.fx > 0 && !_fx_list.Contains(_data.fx)) {
				_fx_list.Add(_data.fx);
			}
			if (_data.base_fx > 0 && !_fx_list.Contains(_data.base_fx)) {
				_fx_list.Add(_data.base_fx);
			}
			if (_data.trap.fx > 0 && !_fx_list.Contains(_data.trap.fx)) {
				_fx_list.Add(_data.trap.fx);
			}
			if (_data.trap.fx1 > 0 && !_fx_list.Contains(_data.trap.fx1)) {
				_fx_list.Add(_data.trap.fx1);
			}
		}
		//BUFF
		if (StaticDatar.G.m_NSkillEffectSpe_dic.ContainsKey(_effect_id)) { 
			JDNSkillEffectSpe _data = StaticDatar.G.m_NSkillEffectSpe_dic[_effect_id];
			if (_data.take_fx > 0 && !_fx_list.Contains(_data.take_fx)) {
				_fx_list.Add(_data.take_fx);
			}
			if (_data.buffer.b_type > 0) {
				JDNBuffer _buffer = StaticDatar.G.m_NBuffer_dic[_data.buffer.b_type];
				if (_buffer.fx > 0 && !_fx_list.Contains(_buffer.fx)) {
					_fx_list.Add(_buffer.fx);
				}
			}
		}
	}
	
	/// <summary>
	/// Feeds each entry's e value from the skill sub-entry into FxFecth. When p is positive, it is
	/// used as a skill id, and the first Coll entry of that skill is walked recursively as well.
	/// </summary>
	private void FxFetch (List<int> _fx_list, JDNSkillSub _sdata) {
		for (int i = 0; i < _sdata.s_e_c.Count; i ++) {
			SkillEffectInfo _info = _sdata.s_e_c[i];
			FxFecth(_fx_list, _info.e);
		}
		if (_sdata.p > 0) {
			JDNSkillSub _psdata = StaticDatar.G.m_NSkill_dic[_sdata.p].Coll[0];
			FxFetch(_fx_list, _psdata);
		}
	}
	
	/// <summary>
	/// Entry point for starting a battle of the given type. It stops the background parse thread,
	/// marks the fight as able to end and frees UI and resource memory. It then either starts at
	/// once or leaves a positive delay for Update to count down.
	/// </summary>
	public void Play (FightType _type, float _delay = 0) {

		// Ends the thread named DynPreParseData before the per-step parsing in ParseStaticData
		// begins.
		Single<ThreadMgr>.Instance.End("DynPreParseData");

		Single<FightState>.Instance.CanOver = true;
        Single<FightState>.Instance.currentFightType = _type;

		m_type = _type;
        
		// Any pending end countdown from an earlier fight is cancelled so Update cannot start a
		// battle early.
		m_delay_tick = _delay;
        m_end_tick = -1;
        
		Single<GameCore.UIHandler>.Instance.ReleaseResourceByMemory();
		ResMgr.GetSingle().ReleaseResourceByMemory();
		
		Single<GameCore.UIHandler>.Instance.ClearMemoryImmediately();

		HelperMgr.Release();

        // A delay of zero or less starts immediately and sets the tick to -1, so Update does not
        // also fire RealBegin.
        if (m_delay_tick <= 0) {
			m_delay_tick = -1;
            RealBegin();
		}
		SameTargetSquadController.Instance.Clear();
	}

	/// <summary>
	/// Tears down the current fight. It leaves any joined room, closes the socket in online modes
	/// and, when asked, overwrites the saved RecInfo with "null" and saves to disk. It then resets
	/// the camera, clears both teams, releases the fight and its pickup objects, picks menu music,
	/// frees memory and stops the time check.
	/// </summary>
	public void FightRelease (bool _remove_save = true) {
		// A room leave message is sent only when a room id is held, and the id is cleared so a
		// second call sends nothing.
		if(!String.IsNullOrEmpty(Single<FightState>.Instance.FightRoomID)) {
			var m = new McMsgGroup();
			m.id = Single<FightState>.Instance.FightRoomID;
			m.act = "leave";
			MessageCenter.GetSingle().SendMsg("room", m);
			Single<FightState>.Instance.FightRoomID = string.Empty;
		}
		if (Single<FightState>.Instance.NeedSocket()) {
			SockertMgr.GetSingle().Close();
			if (_remove_save) {
				PlayerPrefs.SetString("RecInfo", "null");
				HosDiskSaver.GetSingle().Save(true);
				Debug.LogWarning("QuitFight Delete RecInfo");
			}
		}
        // The fight camera's offsets are reset only when a fight logic is attached, before the
        // general camera reset.
        if (MainCamera.GetSingle().GetFightLogic() != null) {
            MainCamera.GetSingle().GetFightLogic().ResetSubOffset();
            MainCamera.GetSingle().GetFightLogic().ResetBaseOffset();
        }
		MainCamera.GetSingle().ResetCamera();
		MainCamera.GetSingle().SetDummy();
		Single<FightState>.Instance.ClientEngine = null;
		Single<FightState>.Instance.LeftHeroList.Clear();
		if (Single<FightState>.Instance.RightHeroList != null)
			Single<FightState>.Instance.RightHeroList.Clear();
		God.GetSingle().ForceRelease();
		Single<FightState>.Instance.InFight = false;
		//释放拾取物
		for (int i = 0; i < Single<FightState>.Instance.FightResGoList.Count; i ++) {
			if (Single<FightState>.Instance.FightResGoList[i] != null)
                UnityEngine.Object.Destroy(Single<FightState>.Instance.FightResGoList[i]);
		}
		// Each pickup is destroyed if it still exists, and the list is emptied so the next fight
		// starts with none.
		Single<FightState>.Instance.FightResGoList.Clear();
		Single<GameCore.UIHandler>.Instance.RemovePageInStack("FightPage");

		// Music is left alone during the awake guide; otherwise it follows the local hour.
		if(!Single<GuideCenter>.Instance.IsInAwakeGuide) {
			// Hours 5 to 12 play Day1, 13 to 18 play Day2, and 19 to 4 play Night; e.g. 18:30
			// gives hour 18, which plays Day2.
			if (System.DateTime.Now.Hour >= 5) {
				if (System.DateTime.Now.Hour <= 12) {
					SoundMgr.GetSingle().play_bgm("Day1", 1);
				} else if (System.DateTime.Now.Hour > 12 && System.DateTime.Now.Hour <= 18) {
					SoundMgr.GetSingle().play_bgm("Day2", 1);
				} else {
					SoundMgr.GetSingle().play_bgm("Night", 1);
				}
			} else {
				SoundMgr.GetSingle().play_bgm("Night", 1);
			}
		}
		ResMgr.GetSingle().ReleaseResourceByMemory();
		
		Single<GameCore.UIHandler>.Instance.ReleaseResourceByMemory();
		
		Single<GameCore.UIHandler>.Instance.ClearMemoryImmediately();
		Single<RiskState>.Instance.isFirstChallenge = false;

		Single<TimeChecker>.Instance.EndCheck();
	}
	
	/// <summary>
	/// Returns from a fight to the menus. Both reconnect flags are cleared first so no reconnect is
	/// attempted after release, and then FightRelease runs with the given save flag.
	/// </summary>
	public void Lobby(bool _remove_save = true) {
		Single<FightState>.Instance.NeedQuickReconnect 
			= Single<FightState>.Instance.NeedReconnect = false;
		NGUIDebug.Log("lobby False");
		FightRelease(_remove_save);
		// During the first guide step the player is sent straight into the guide challenge "101"
		// instead of a menu page.
		if(Single<GuideCenter>.Instance.isInitStep)
			Single<GuideHelper>.Instance.Challenge("101");
		else
			JumpBack();
	}

	/// <summary>
	/// Re-enables the menu scene and opens the page that matches the mode just played, then resets
	/// the fight type to IDLE, so callers that read currentFightType after this see IDLE.
	/// </summary>
	private void JumpBack () {
		MonoSingle<UIScene>.Instance.gameObject.SetActive(true);
		// Going to the main page wins over the per-mode pages when NeedLobby is set, a forced
		// guide runs or any openid is queued; NeedLobby is cleared so it applies only once.
		if (Single<FightState>.Instance.NeedLobby || Single<GuideCenter>.Instance.IsInForceGuide
			 || Single<GuideCenter>.Instance.openid.Count > 0) {
			Single<FightState>.Instance.NeedLobby = false;
			Debug.Log("Show MainPage");
			Single<UIHandler>.Instance.ShowDirectionalPage("MainPage");
		} else {
			// Pages that were opened over a room remove RoomPage from the stack first, so going
			// back does not land in a stale room.
			switch(Single<FightState>.Instance.currentFightType) {
				case FightType.STORY:
				Single<UIHandler>.Instance.ShowDirectionalPage("RiskPage");
				break;
				case FightType.UNDER:
				Single<UIHandler>.Instance.RemovePageInStack("RoomPage");
				//back under
				if (Single<UIHandler>.Instance.PageStackContains("UnderDetailPage"))
					Single<UIHandler>.Instance.ShowDirectionalPage("UnderDetailPage");
				else
					Single<UIHandler>.Instance.ShowDirectionalPage("UnderPage&" + Single<UnderState>.Instance.current_under_id);
				break;
				case FightType.OFFLINE_PVP:
				//back offline pvp
				OfflinePvpController.Instance.ClearLastState();
				Single<UIHandler>.Instance.ShowDirectionalPage("OfflinePvpPage&refresh");
				break;
				case FightType.ARENA:
				case FightType.ARENA_ROBOT:
				//back arena
				Single<UIHandler>.Instance.ShowDirectionalPage("ArenaPage&1");
				break;
				case FightType.ARENA3:
				
				Single<UIHandler>.Instance.RemovePageInStack("RoomPage");
				Single<UIHandler>.Instance.ShowDirectionalPage("ArenaPage&2");
				// The 3v3 queue is rejoined only after the quit ban time has passed;
				// CreateConnect33Del handles the connect result.
				if(Single<FightState>.Instance.QuitFobirdTime3v3 < DateTime.Now) {
					SockertMgr.GetSingle().TryConnect(Single<SelectServerState>.Instance.CurServer.pvp_queue, CreateConnect33Del, false);
				}
				
				break;
				case FightType.JUEDOU:
				//back jue dou
				Single<UIHandler>.Instance.ShowDirectionalPage("AdventureKinDetailPage");
				break;
				case FightType.TREASURE_CAVE:
				  //back treasure cave page
                 Single<UIHandler>.Instance.ShowDirectionalPage("TreasureCavePage");
				break;
				case FightType.AMBIT:
				  //back ambit page
				Single<UIHandler>.Instance.ShowDirectionalPage("AmbitPage&showattr");
				break;
				case FightType.TALENT:
				  //back talent training page
				Single<UIHandler>.Instance.ShowDirectionalPage("TalentPage");
				break;
				case FightType.WORLDBOSS:
				//back world boss page
				Single<UIHandler>.Instance.ShowDirectionalPage("AdventureEvilPage");
				break;
				case FightType.ZHANCHANG:
				Single<UIHandler>.Instance.RemovePageInStack("RoomPage");
				Single<UIHandler>.Instance.ShowDirectionalPage("ZhanChangPage");
                break;
				case FightType.CLUB_TASK:
				Single<UIHandler>.Instance.ShowDirectionalPage("UnionTaskPage");
				break;
				case FightType.CLUB_FUBEN:
				Single<UIHandler>.Instance.RemovePageInStack("RoomPage");
				Single<UIHandler>.Instance.ShowDirectionalPage("ClubCopyDetailPage&"+ Single<UnionInfo>.Instance.fubenState.Stage.story);
				break;
				case FightType.WORLD_TREE:
				Single<UIHandler>.Instance.ShowDirectionalPage("WorldTreePage&continue");
				break;
				case FightType.FIRSTBATTLE:
				 //back select role
				Single<UIHandler>.Instance.ShowPage("SelectRolePage&1");
				break;
				case FightType.CLUB_POINT:
				 //back union point match
				 Single<UIHandler>.Instance.ShowDirectionalPage("UnionPointMatchPage&" +Single<UnionInfo>.Instance.PointGKID);
				break;
				default:
				break;
			}
		}
		Single<FightState>.Instance.currentFightType = FightType.IDLE;
	}
	
	/// <summary>
	/// On a successful queue connection, opens RoomPage and, once it is shown, rejoins the last
	/// arena room as master or member; on failure it shows an error popup.
	/// </summary>
	private void CreateConnect33Del (bool _suc) {
		if (_suc) {
			 Single<UIHandler>.Instance.ShowPage("RoomPage", (a) => {
					RoomPage p55 = Single<UIHandler>.Instance.GetPage("RoomPage").GetComponent<RoomPage>();
					if(p55 != null) {
						p55.ReJoinArena3Room(Single<ArenaState>.Instance.LastRoomId,
							(bool)Single<FightState>.Instance.IsRoomMaster);
					}
				});
		} else {
			Single<UIHandler>.Instance.ShowPopView("Socket Connect Error!", -1);
		}
	}
	
	
	/// <summary>
	/// Ends a fight from the player's side. Further overs are blocked, a report is built from the
	/// engine core, and the result is sent per mode. Modes that send a request return to the menus
	/// in MsgRespone; the others call Lobby directly.
	/// </summary>
	public void QuitFight() {
		Single<FightState>.Instance.CanOver = false;
		Single<FightState>.Instance.FightReport = FightReport.MakeReport(God.GetSingle().GetEngine().Core);
		Debug.Log("Call QuitFight");
		switch(Single<FightState>.Instance.currentFightType) {
            case FightType.STORY:
            case FightType.TREASURE_CAVE:
			case FightType.CLUB_TASK:
			case FightType.WORLD_TREE:
			case FightType.AMBIT:
			case FightType.TALENT:
				// Every commit request carries the session cookie as $id and a logs JSON holding
				// the used time in whole seconds and the report.
				var vin = new NetworkFrame.NetworkArgument();
				vin.AddParam("$id", GameCore.GameInfo.Cookie);
				var pp2 = new NetworkFrame.RiskCommitInfo(){
					time = (int)Single<FightState>.Instance.UsedTime,
					report = Single<FightState>.Instance.FightReport
				};
				vin.AddParam("logs", ValneLix.JsonMapper.Instance.ToJson(pp2));
				// The inner switch adds the mode's stage id and picks the request id. AMBIT and
				// TALENT send nothing and leave at once without clearing the save.
				switch(Single<FightState>.Instance.currentFightType) {
					case FightType.CLUB_TASK:
					vin.AddParam("id", Single<UnionInfo>.Instance.taskID);
					NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_TASK_RESULT, vin, MsgRespone);
					break;
					case FightType.STORY:
					vin.AddParam("id", Single<RiskState>.Instance.CurrentStageID.ToString());
					NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_RISK_STAGE_FINISH, vin, MsgRespone);
	                break;
	                case FightType.TREASURE_CAVE:
					vin.AddParam("id", Single<TreasureCaveState>.Instance.stage_id.ToString());
					NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ADV_EVENT_RESULT, vin, MsgRespone);
					break;
					case FightType.WORLD_TREE:
					vin.AddParam("id", WorldTreeHelper.CurFightStageId);
					vin.AddParam("level", WorldTreeHelper.CurDifficulty.ToString());
					NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_WORLD_TREE_RESULT, vin, MsgRespone);
					break;
					case FightType.AMBIT:
					case FightType.FIRSTBATTLE:
					case FightType.TALENT:
				    Lobby(false);
					break;
                }
	            break;
			case FightType.OFFLINE_PVP:
				var vin30 = new NetworkFrame.NetworkArgument();
				vin30.AddParam("$id", GameCore.GameInfo.Cookie);
				var pp30 = new NetworkFrame.RiskCommitInfo(){
					time = (int)Single<FightState>.Instance.UsedTime,
					report = Single<FightState>.Instance.FightReport
				};
				vin30.AddParam("logs", ValneLix.JsonMapper.Instance.ToJson(pp30));
				NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_OFFLINE_PVP_RESULT, vin30, MsgRespone);
				break;
			case FightType.JUEDOU:
				var vin1 = new NetworkFrame.NetworkArgument();
				vin1.AddParam("$id",GameCore.GameInfo.Cookie);
				var pp1 = new NetworkFrame.RiskCommitInfo(){
					time = (int)Single<FightState>.Instance.UsedTime,
					report = Single<FightState>.Instance.FightReport
				};
				vin1.AddParam("logs",ValneLix.JsonMapper.Instance.ToJson(pp1));
				NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ADVENTURE_JD_RESULT,vin1,MsgRespone);
				break;
			case FightType.WORLDBOSS:
				var vin2 = new NetworkFrame.NetworkArgument();
				vin2.AddParam("$id",GameCore.GameInfo.Cookie);
                vin2.AddParam("id", Single<AdventureEvilData>.Instance.curBossMap.id);
				var pp2_1 = new NetworkFrame.RiskCommitInfo(){
					time = (int)Single<FightState>.Instance.UsedTime,
					report = Single<FightState>.Instance.FightReport
				};
				vin2.AddParam("logs",ValneLix.JsonMapper.Instance.ToJson(pp2_1));
				NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_WORD_BOSS_RESULT,vin2,MsgRespone);
				break;
			case FightType.CLUB_FUBEN:
				// Local club runs report to the server. Socket runs only count the day's raids
				// locally: an existing story key is incremented, and a new key starts at 1.
				if (!Single<FightState>.Instance.NeedSocket()) {
					var vin3 = new NetworkFrame.NetworkArgument();
					vin3.AddParam("$id",GameCore.GameInfo.Cookie);
					vin3.AddParam("gkid",Single<UnionInfo>.Instance.fubenState.gkid);
					vin3.AddParam("gkid",Single<UnionInfo>.Instance.fubenState.gkid);
					var pp3 = new NetworkFrame.RiskCommitInfo(){
						time = (int)Single<FightState>.Instance.UsedTime,
						report = Single<FightState>.Instance.FightReport
					};
					vin3.AddParam("logs",ValneLix.JsonMapper.Instance.ToJson(pp3));
					NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_RAID_RESULT,vin3,MsgRespone);
				} else {
					if (GameInfo.UserInfo.record.dayClubRaid.ContainsKey(Single<UnionInfo>.Instance.fubenState.Stage.story.ToString())) 
						GameInfo.UserInfo.record.dayClubRaid[Single<UnionInfo>.Instance.fubenState.Stage.story.ToString()] += 1;
					else
						GameInfo.UserInfo.record.dayClubRaid[Single<UnionInfo>.Instance.fubenState.Stage.story.ToString()] = 1;
					Lobby(false);
				}
				break;
			default:
				// Other modes leave at once and remove the save only for socket fights.
				GetSingle().Lobby(Single<FightState>.Instance.NeedSocket());
				break;
		}
	} 
	
	/// <summary>
	/// Server reply for every commit request in QuitFight. It copies world boss time or duel buffs
	/// into the user record, hands a club raid's result to UnionInfo, syncs any cached user data
	/// carried in a NetMsg reply and then returns to the menus without clearing the save.
	/// </summary>
	private void MsgRespone(uint id, object msg) {
        m_temp_fight_type = Single<FightState>.Instance.currentFightType;
		switch(Single<FightState>.Instance.currentFightType) {
			case FightType.WORLDBOSS:
				NetworkFrame.WorldBossResult result = msg as NetworkFrame.WorldBossResult;
				GameInfo.UserInfo.record.worldBoss.time = result.data;
				break;
			case FightType.JUEDOU:
				NetworkFrame.JDResult result1 = msg as NetworkFrame.JDResult;
				GameInfo.UserInfo.record.jdBuff = result1.data.jdBuff;
				GameInfo.UserInfo.record.jdOgre = result1.data.jdOgre;
				break;
			case FightType.CLUB_FUBEN:
				Single<UnionInfo>.Instance.ClubCopyFightOver(msg as NetworkFrame.RaidResultMsg);
				break;
			case FightType.TREASURE_CAVE:
				AdvEventHelper.RefreshAdvEventRecord();
				break;
			default:
				break;
		}

		// Replies that are not a NetMsg skip the sync but still leave the fight.
		NetworkFrame.NetMsg net_msg = msg as NetworkFrame.NetMsg;
		if (net_msg != null) 
			GameInfo.SyncUserDataAndGetResult(net_msg.cache, false, false, true);

		// Lobby ends in JumpBack, which sets currentFightType to IDLE before the check below runs.
		Lobby(false);

		if (m_temp_fight_type == FightType.OFFLINE_PVP) {
			HonorHelper.ShowRankUpPage();
		}
	}
}
