/*
 * Drives a skill-preview scene by keeping two engines in step: a CoreEngine that simulates the
 * fight and a MiniClientEngine that shows it. Start builds four sample fighters, then fills the
 * unit, skill, rune and slot selectors. Each selection runs a fixed chain: RefreshModelIndex, then
 * RefreshSkillInfo, RefreshSkillIndex, RefreshRunePosIndex, RefreshSlotIndex and finally Play.
 * Play and the spawn key do not act on the engines directly; they queue drive messages in
 * m_drive_list, which Update passes to the core engine once and then clears. Update also handles
 * keyboard and mouse input for replay, pause, spawning, moving, turning and selecting units.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;

public class SkillMaker : MonoBehaviour
{
    /// <summary>
    /// Vertical spacing between stacked selector rows and between effect rows on the timeline, in
    /// UI units.
    /// </summary>
    public const float mc_ui_height = 30f;

    /// <summary>
    /// Cached instance filled lazily by GetSingle.
    /// </summary>
    private static SkillMaker _single = null;

    public bool createMode = false;



    #region set
    private MiniClientEngine m_engine;
    private CoreEngine m_core_enginie;
    private CoreSprite m_core_self;
    private CoreSprite m_core_target;

    private ClientSprite m_self;
    private ClientSprite m_target;
    public bool auto_refresh_data;
    DataMaker m_data_maker = null;
    /// <summary>
    /// Index into m_hero_list, which holds every class first and then every monster.
    /// </summary>
    int m_occ_index = 0;

    /// <summary>
    /// Index into m_current_skill.Coll that picks which sub-skill is edited and played.
    /// </summary>
    int m_rune_pos_index = 0;
    int m_skill_index = 0;
    R3HeroInfo m_current_hero = null;
    JDNSkill m_current_skill = null;

    /// <summary>
    /// The sub-skill that Play casts; Play writes the move and rotate lock bar values straight into
    /// this shared data object.
    /// </summary>
    JDNSkillSub m_current_sub_skill = null;
    public SkillAreaLineEdit m_dis_shower = null;
    public ToolUiBar m_move_lock_bar = null;
    public ToolUiBar m_rotate_lock_bar = null;




    /// <summary>
    /// StaticDatar.Init must run before the four Localization.Append calls, because they read its
    /// message dictionaries; all four tables are merged into the single "des" language entry before
    /// the current language is applied.
    /// </summary>
    void Awake()
    {
        DebugConfiger.GetSingle().SetMonsterAI(false, false);
        Single<FightState>.Instance.EditModel = true;

        m_data_maker = new DataMaker();
        if( auto_refresh_data )
            m_data_maker.TryRefresh();

        StaticDatar.GetSingle().Init(null);

        Dictionary<string, string> dict = new Dictionary<string, string>();
        Localization.Append("des", StaticDatar.GetSingle().m_MsgList_dic.StringDic);
        Localization.Append("des", StaticDatar.GetSingle().m_MsgList1_dic.StringDic);
        Localization.Append("des", StaticDatar.GetSingle().m_MsgList2_dic.StringDic);
        Localization.Append("des", StaticDatar.GetSingle().m_MsgList3_dic.StringDic);
        Localization.language = GameCore.Config.curLocalName;
    }

    /// <summary>
    /// Finds the scene's SkillMaker on first call and reuses it afterwards, so the scene holds one
    /// instance; returns null if none exists.
    /// </summary>
    public static SkillMaker GetSingle()
    {
        if (_single == null) 
            _single = GameObject.FindObjectOfType<SkillMaker>();
        return _single;
    }

    #endregion

    public ToolUiSelecterPanel m_selecter_panel;

    public GameObject UIselectPref;

    /// <summary>
    /// Instantiates a selector row under main_ui_root and binds it to the shared selecter panel.
    /// localScale is reset after parenting because assigning transform.parent keeps the world
    /// scale, which would otherwise carry over into the UI.
    /// </summary>
    ToolUiSelecter BuildSelecter(float _y)
    {
        GameObject go = GameObject.Instantiate(UIselectPref);
        go.transform.parent = main_ui_root;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, _y, 0);

        ToolUiSelecter ts = go.GetComponent<ToolUiSelecter>();
        ts.Bound(m_selecter_panel);
        return ts;
    }

    private ToolUiSelecter m_skill_selecter;
    private ToolUiSelecter m_occ_selecter_new;
    private ToolUiSelecter m_rune_selecter;
    private ToolUiSelecter m_slot_selecter;
    public GameObject SkillEffectPref;
    public Transform m_ui_lt_root = null;
    public SkillEffectMaker m_effect_maker = null;
	public SkillEffectMaker GetSeMaker()
	{
		return m_effect_maker;
	}

    /// <summary>
    /// Pool of timeline rows; RefreshSlotIndex reuses and hides rows instead of destroying them, so
    /// this list only grows.
    /// </summary>
    List<SkillEffectUnit> m_effect_unit_list = new List<SkillEffectUnit>();
    /// <summary>
    /// Creates one timeline row under time_line_root at height _y; the caller adds it to the pool.
    /// </summary>
    SkillEffectUnit BuildSkillUnit(float _y)
    {
        GameObject go = GameObject.Instantiate(SkillEffectPref);
        go.transform.parent = time_line_root;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(0, _y, 0);

        return go.GetComponent<SkillEffectUnit>();
    }

    public UISprite m_back_sprite = null;

    public UILabel m_speed_label;
    public Vector3 m_target_close_pos;
	public Vector3 m_target_far_pos;

	public Camera UiCamera = null;
	public Transform main_ui_root = null;
	public Transform time_line_root = null;

    public Color HurtColor = new Color(0.8f, 0f, 0f, 1f);
    public float HurtTime = 0.2f;

    /// <summary>
    /// The order of the setup steps matters: the fighters and engines have to exist before the
    /// selectors, because the final RefreshModelIndex call swaps m_self inside the client engine.
    /// </summary>
    void Start()
    {
        Single<FightState>.Instance.LeftPlayerId = R3Def.mc_left_id_begin;
        Single<FightState>.Instance.RightPlayerId = R3Def.mc_right_id_begin;

        if (null == GameObject.FindObjectOfType<GameMain>())
        {
            ResMgr.GetSingle().GetUnitGlobal("GameMain");
        }

        if (null == GameObject.FindObjectOfType<AvatarBank>())
        {
            ResMgr.GetSingle().GetUnitGlobal("AvatarBank");
        }

        if (null == GameObject.FindObjectOfType<SkillHelpMo>())
        {
            ResMgr.GetSingle().GetUnitGlobal("SkillHelpMo");
        }

        foreach (GameObject go in AutoActiveList)
        {
            go.SetActive(true);
        }


        // A 60-row table of value pairs, all zero except the first value in a few rows; every
        // R3HeroInfo built in Start gets this same table.
        List<List<int>> attr = new List<List<int>>();
        for (int i = 0; i < 60; i++)
        {
            List<int> tmp = new List<int>();
            tmp.Add(0);
            tmp.Add(0);
            attr.Add(tmp);
        }

        attr[6][0] = 200;
        attr[7][0] = 200;
        attr[10][0] = 9500;
        attr[1][0] = 9999999;



        List<R3HeroInfo> right_list = new List<R3HeroInfo>();
        // Each pass adds one left-team hero and one right-team monster, so right_list ends up as
        // [left, right, left, right] and the ids rise from each team's start value.
        for (int i = 0; i < 2; i++)
        {
            R3HeroInfo hero = new R3HeroInfo("", StaticDatar.GetSingle().m_NClass_dic[3], attr);
            hero.level = 30;
            hero.name = "Leesan";
            hero.id = Single<FightState>.Instance.LeftPlayerId;
            hero.team = true;
            hero.BuildBaseSkill();
            Single<FightState>.Instance.LeftPlayerId++;
            right_list.Add(hero);

			R3HeroInfo hero1 = new R3HeroInfo("", StaticDatar.GetSingle().m_NClass_dic[1], attr);
			hero1.level = 30;
			hero1.name = "Monster";
			hero1.id = Single<FightState>.Instance.RightPlayerId;
			hero1.team = false;
            hero1.BuildBaseSkill();
			Single<FightState>.Instance.RightPlayerId++;
			right_list.Add(hero1);
		}

		// Both engines get the same hero list, and the client engine also receives the core sprite
		// dictionary so that each client sprite can find its core sprite by id.
		m_core_enginie = new CoreEngine(right_list);
		m_core_self = m_core_enginie.GetSprite(right_list[0].id);
		m_core_target = m_core_enginie.GetSprite(right_list[1].id);

		m_engine = new MiniClientEngine(right_list, m_core_enginie.GetSpriteDic());
		m_csprite_list = m_engine.GetSpriteList();
		m_self = m_engine.GetSprite(right_list[0].id);
		m_target = m_engine.GetSprite(right_list[1].id);
		m_engine.Focus(m_target);
		m_current = m_target;

		// Index 0 stays at its default position and index 1 stands 3 units away on x; indexes 2
		// and 3 are set 4 units back on z, so the four fighters form a rectangle.
		m_core_enginie.GetSprite(right_list[1].id).SetPos(new Vector3(3f, 0, 0));

		m_core_enginie.GetSprite(right_list[2].id).SetPos(new Vector3(0, 0, -4f));
		m_core_enginie.GetSprite(right_list[3].id).SetPos(new Vector3(3, 0, -4f));

        // These keys are the same ones the toggle handlers below write, so each tool setting is
        // kept across sessions; sound defaults to on and the other three default to off.
        SoundMgr.GetSingle().m_se_on = PlayerPrefs.GetInt("ToolSeOpen",1) == 1;
        FxMgr.GetSingle().mEditModel = PlayerPrefs.GetInt("ToolFxOpen", 0) == 1;
        Single<FightState>.Instance.ShowPArea = PlayerPrefs.GetInt("ToolPAreaOpen", 0) == 1;
        Single<FightState>.Instance.EditLowQua = PlayerPrefs.GetInt("ToolEditLowQua", 0) == 1;

        m_sound_tog.value = SoundMgr.GetSingle().m_se_on;
        m_fx_tog.value = FxMgr.GetSingle().mEditModel;
        m_parea_tog.value = Single<FightState>.Instance.ShowPArea;
        m_low_tog.value = Single<FightState>.Instance.EditLowQua;

        // The four selectors stack downward from one row below the root: unit at -30, skill at
        // -60, rune at -90 and slot at -120.
        float height = -mc_ui_height;

        m_occ_selecter_new = BuildSelecter(height);
        m_occ_selecter_new.Init("", false);
        height -= mc_ui_height;

        m_skill_selecter = BuildSelecter(height);
        m_skill_selecter.Init("", false);
        height -= mc_ui_height;

        m_rune_selecter = BuildSelecter(height);
        m_rune_selecter.Init("", true);
        height -= mc_ui_height;

        m_slot_selecter = BuildSelecter(height);
        m_slot_selecter.Init("", true);

        // Each TuspInfo marks an inclusive range of indexes in m_hero_name_list that the unit
        // selector groups under one tip; the first group covers every class, from 0 to class count
        // - 1.
        List<TuspInfo> tlist = new List<TuspInfo>();
        int select_index = 0;

        TuspInfo ti = new TuspInfo();
        ti.tip = "主角";
        ti.bindex = 0;
        select_index += StaticDatar.GetSingle().m_NClass_list.Count;
        ti.eindex = select_index - 1;
        tlist.Add(ti);

        foreach (JDNClass job in StaticDatar.GetSingle().m_NClass_list)
        {
            R3HeroInfo hero = new R3HeroInfo("", job, attr);
            hero.m_type = SpriteType.SELF;
            hero.level = 30;
            hero.name = "Leesan";
            m_hero_list.Add(hero);
            m_hero_name_list.Add(job.name);
            m_class_skill_dic.Add(job.id, new List<int>());
        }



        // Groups monsters into eight id bands 2000 wide, starting at 10000, and counts how many
        // fall into each band. The ranges match m_hero_list only if m_Monster_list is ordered by
        // id and every id lies in 10000 to 25999. Example: with 5 classes and 3 monsters in band
        // 0, group 0 spans indexes 5 to 7.
        for (int i = 0; i < 8; i++)
        {
            ti = new TuspInfo();
            ti.tip = "怪物组" + i;
            ti.bindex = select_index;
            int count = 0;
            foreach (JDMonster job in StaticDatar.GetSingle().m_Monster_list)
            {
                if (job.id >= (10000 + i * 2000) && job.id < (10000 + (i + 1) * 2000))
                {
                    count++;
                }
            }
            select_index += count;
            ti.eindex = select_index - 1;
            tlist.Add(ti);
        }

        // Monsters are added after all classes, in list order, and each one starts with its own
        // nonzero skill ids. Dictionary.Add throws if a monster id matches a class id or another
        // monster id.
        foreach (JDMonster job in StaticDatar.GetSingle().m_Monster_list)
        {
            m_hero_list.Add(new R3HeroInfo(job));
            m_hero_name_list.Add(job.name);
            
            m_class_skill_dic.Add(job.id, new List<int>());
            for (int i = 0; i < job.skill.Count; i++)
            {
                if (job.skill[i] > 0)
                    m_class_skill_dic[job.id].Add(job.skill[i]);
            }

        }

        // Adds every skill to the list of the owner named in its first sub-skill's o field; a
        // value of 0 means no owner. A nonzero owner that is not a known class or monster id makes
        // the indexer throw.
        foreach (JDNSkill sel in StaticDatar.G.m_NSkill_list)
        {
            if (sel.Coll[0].o == 0)
            {
                continue;
            }

            m_class_skill_dic[sel.Coll[0].o].Add(sel.id);
        }

        m_occ_selecter_new.SetInfo(m_hero_name_list, RefreshModelIndex, true, 0, tlist);

        // Placeholder rune labels; RefreshSkillIndex replaces them with the real sub-skill names.
        for (int i = 0; i < 5; i++)
        {
            m_rune_pos_name_list.Add(i.ToString());
        }

		// The effect-name list joins the ids of all eleven fx tables in table order, with
		// duplicates kept; GetFxList exposes it.
		for (int i = 0; i < StaticDatar.GetSingle().m_fx_list.Count; i++)
		{
			m_fx_name_list.Add(StaticDatar.GetSingle().m_fx_list[i].id);
		}


        for (int i = 0; i < StaticDatar.GetSingle().m_fx1_list.Count; i++)
        {
            m_fx_name_list.Add(StaticDatar.GetSingle().m_fx1_list[i].id);
        }

        for (int i = 0; i < StaticDatar.GetSingle().m_fx2_list.Count; i++)
        {
            m_fx_name_list.Add(StaticDatar.GetSingle().m_fx2_list[i].id);
        }

        for (int i = 0; i < StaticDatar.GetSingle().m_fx3_list.Count; i++)
        {
            m_fx_name_list.Add(StaticDatar.GetSingle().m_fx3_list[i].id);
        }

        for (int i = 0; i < StaticDatar.GetSingle().m_fx4_list.Count; i++)
        {
            m_fx_name_list.Add(StaticDatar.GetSingle().m_fx4_list[i].id);
        }

        for (int i = 0; i < StaticDatar.GetSingle().m_fx5_list.Count; i++)
        {
            m_fx_name_list.Add(StaticDatar.GetSingle().m_fx5_list[i].id);
        }

        for (int i = 0; i < StaticDatar.GetSingle().m_fx6_list.Count; i++)
        {
            m_fx_name_list.Add(StaticDatar.GetSingle().m_fx6_list[i].id);
		}

        for (int i = 0; i < StaticDatar.GetSingle().m_fx7_list.Count; i++)
        {
            m_fx_name_list.Add(StaticDatar.GetSingle().m_fx7_list[i].id);
        }

        for (int i = 0; i < StaticDatar.GetSingle().m_fx8_list.Count; i++)
        {
            m_fx_name_list.Add(StaticDatar.GetSingle().m_fx8_list[i].id);
        }


        for (int i = 0; i < StaticDatar.GetSingle().m_fx9_list.Count; i++)
        {
            m_fx_name_list.Add(StaticDatar.GetSingle().m_fx9_list[i].id);
        }

        for (int i = 0; i < StaticDatar.GetSingle().m_fx10_list.Count; i++)
        {
            m_fx_name_list.Add(StaticDatar.GetSingle().m_fx10_list[i].id);
        }

        for (int i = 0; i < StaticDatar.GetSingle().m_se_list.Count; i++)
        {
            m_se_name_list.Add(StaticDatar.GetSingle().m_se_list[i].name);
        }
        // Starts the selection chain for the first entry, which ends in a forced Play of its first
        // skill.
        RefreshModelIndex(m_occ_index);

		m_skill_selecter.Focus(true);
    }

    /// <summary>
    /// Passes _force on to the area display together with the current fighters and sub-skill.
    /// </summary>
    private void ResetPR(bool _force)
    {
        m_dis_shower.SetInfo(m_core_enginie, m_self, m_target, m_current_sub_skill, _force);
    }

    #region getset

    public ClientSprite GetSelf()
    {
        return m_self;
    }

    public ClientSprite GetTarget()
    {
        return m_target;
    }

	#endregion

	#region enginee
	List<ClientSprite> m_csprite_list = new List<ClientSprite>();

	private bool m_pause = false;
	private string m_current_bak_info = null;

	private int m_current_slot = 0;

	/// <summary>
	/// Each frame the core engine advances first and returns actions, and the client engine then
	/// plays those actions. Queued drive messages are handed to the core engine once and then
	/// cleared, so each one takes effect in a single frame.
	/// </summary>
	void Update()
	{
		MainCamera.GetSingle().OffsetUpdate();

		List<IAction> act_list = null;
		if (m_drive_list.Count > 0)
		{
			act_list = m_core_enginie.Update(Time.deltaTime, m_drive_list);
			m_drive_list.Clear();
		}
		else
		{
			act_list = m_core_enginie.Update(Time.deltaTime,null);
		}
		m_engine.Update(act_list, Time.deltaTime);

		// A focused sprite whose hp drops to 0 or below loses focus. A sprite spawned with the N
		// key becomes current on the first frame its id shows up in the client list, after which
		// m_need_focus_id goes back to -1.
		for (int i = 0; i < m_engine.GetSpriteList().Count; i++)
		{
			ClientSprite cs = m_engine.GetSpriteList()[i];
			if (cs.GetCore().GetHp() <= 0 && m_current == cs)
			{
				m_engine.UnFocus(m_current);
				m_current = null;
			}
			if (cs.GetID() == m_need_focus_id)
			{
				m_current = cs;
				m_need_focus_id = -1;
			}
		}

		if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.V))
		{
			Play(false);
		}

		// B toggles pause. Resuming reads the speed label as a percentage, so "150" gives a time
		// scale of 1.5.
		if (Input.GetKeyDown(KeyCode.B))
		{
			m_pause = !m_pause;

			if (m_pause)
			{
				Time.timeScale = 0;
			}
			else
			{
				float cur_speed = float.Parse(m_speed_label.text);
				Time.timeScale = cur_speed / 100.0f;
			}
		}


		// N spawns a copy of the monster at index 16 of the monster list at the point under the
		// cursor, gives it the next right-team id and queues the spawn, so it appears on a later
		// Update.
		if (Input.GetKeyDown(KeyCode.N))
		{
			Vector3 current_touch_pos;

			current_touch_pos = Input.mousePosition;
			Ray ray = MainCamera.GetSingle().mCamera.ScreenPointToRay(current_touch_pos);
			RaycastHit hit = new RaycastHit();
			Physics.Raycast(ray, out hit);


			R3HeroInfo hero1 = new R3HeroInfo(StaticDatar.G.m_Monster_list[16]);
			hero1.id = Single<FightState>.Instance.RightPlayerId;
			Single<FightState>.Instance.RightPlayerId++;
			hero1.position = hit.point;
			m_need_focus_id = hero1.id;
			DmEditBornSprite dm_born = new DmEditBornSprite(hero1);

			m_drive_list.Add(dm_born);
		}

		// Ctrl+click moves the current unit to the clicked point, flattened to y = 0. The core and
		// client sprites are both moved so they stay in step. A unit that cannot move but can
		// rotate turns to face the point instead. The early return skips the selection handling
		// below.
		if (Input.GetMouseButtonDown(0))
		{
            if (Input.GetKey(KeyCode.LeftControl))
            {
                Vector3 current_touch_pos;

                current_touch_pos = Input.mousePosition;
                Ray ray = MainCamera.GetSingle().mCamera.ScreenPointToRay(current_touch_pos);
                RaycastHit hit = new RaycastHit();
                if (Physics.Raycast(ray, out hit))
                {
                    if (m_current != null)
                    {
                        Vector3 target_pos = hit.point;
                        target_pos.y = 0;

                        if (m_current.GetCore().CanMove())
                        {
                            if (NavHelper.GetSingle().CanMove(m_current.GetCore(), m_current.GetPos(), target_pos, true))
                            {


                                m_current.GetCore().Move(target_pos);
                                m_current.Move(target_pos);
                            }
                        }
                        else if (m_current.GetCore().CanRotate())
                        {
                            Vector3 dir = (target_pos - m_current.GetPos());
                            dir.y = 0;
                            dir.Normalize();

                            if (dir != m_current.GetCore().GetFowrad())
                            {
                                m_current.GetCore().SetFoward(dir);
                                m_current.SetRotate(Quaternion.LookRotation(dir), 0);
                            }
                        }

                    }
                }


                return;
            }



			// A plain click selects the sprite whose GameObject owns the collider hit by the ray
			// and focuses the camera on it.
			Vector3 posi = Input.mousePosition;

			Ray ray1 = MainCamera.GetSingle().mCamera.ScreenPointToRay(posi);
			RaycastHit hit1 = new RaycastHit();
			if (Physics.Raycast(ray1, out hit1))
			{
				for (int i = 0; i < m_csprite_list.Count; i++)
				{
                    if (m_csprite_list[i].GetGo() == hit1.collider.gameObject)
                    {
                        m_current = m_csprite_list[i];
                        m_engine.Focus(m_current);

                        return;
                    }
				}
			}
        }
	}

    #endregion

    /// <summary>
    /// Converts the sub-skill's a_a value from hundredths to units, so 350 gives 3.5.
    /// </summary>
    private float GetSkillDis()
    {
        return m_current_sub_skill.a_a * 0.01f;
    }

    /// <summary>
    /// The speed label is a percentage: 100 plays at normal speed, and text that fails to parse
    /// gives a speed of 0, which freezes time.
    /// </summary>
    public void Play(bool _force)
    {
		float speed = 0;
		if (!float.TryParse(m_speed_label.text, out speed))
		{
			speed = 0;
        }
        Time.timeScale = speed / 100.0f;

        m_current_sub_skill.hy = (int)m_move_lock_bar.GetValue();
        m_current_sub_skill.rlt = (int)m_rotate_lock_bar.GetValue();

        
        // The effect maker refreshes its data before the cast is queued, so the cast uses the
        // current effect rows. The cast then runs on the next Update, from m_core_self against
        // m_core_target, using the selected slot.
        m_effect_maker.RefreshData();
        DmEditUseSkill act_skill = new DmEditUseSkill(m_current_skill.id, m_current_sub_skill, m_current_slot, m_effect_unit_list, m_core_self, m_core_target, m_back_sprite);
        m_drive_list.Add(act_skill);

		ResetPR(_force);

		m_self.ResetIdle(false);
        
    }

    /// <summary>
    /// Writes to a DataBak folder beside the project's Assets folder, using a file name that
    /// includes the current time to the minute. A second save within the same minute overwrites the
    /// first, and File.WriteAllText throws if the folder does not exist.
    /// </summary>
    void Save()
    {
        m_current_bak_info = BuildBakInfo();
        string tmp_st = System.DateTime.Now.ToString("yyyy_MM_dd_HH_mm") + ".txt";
        System.IO.File.WriteAllText(Application.dataPath + "/../DataBak/" + tmp_st, m_current_bak_info);
        Utility.ShowPopView(tmp_st + "Backup Suc!");
    }

    void AutoSave()
    {
    }

    private string BuildBakInfo()
    {
        return "";
    }

    List<R3HeroInfo> m_hero_list = new List<R3HeroInfo>();
    List<string> m_hero_name_list = new List<string>();
    List<string> m_rune_pos_name_list = new List<string>();

    List<string> m_slot_name_list = new List<string>();

    /// <summary>
    /// Maps each class or monster id to the skill ids it can use; RefreshSkillInfo filters the
    /// skill list with it.
    /// </summary>
    Dictionary<int, List<int>> m_class_skill_dic = new Dictionary<int, List<int>>();


    List<JDNSkill> m_skill_list = new List<JDNSkill>();

    List<string> m_ani_list = new List<string>();
    /// <summary>
    /// Runs in parallel with m_ani_list, so the same index names and describes one animation clip;
    /// GetAniTick depends on this.
    /// </summary>
    List<JDaniSub> m_ani_sub_list = new List<JDaniSub>();
    List<string> m_skill_name_list = new List<string>();
	List<string> m_fx_name_list = new List<string>();
	List<string> m_se_name_list = new List<string>();

    /// <summary>
    /// Keeps skills in the order of the static skill list. If the current unit has no skills,
    /// m_skill_list stays empty and RefreshSkillIndex(0) throws.
    /// </summary>
    private void RefreshSkillInfo()
    {
        m_skill_index = 0;
        m_skill_list.Clear();

        m_skill_name_list.Clear();
        foreach (JDNSkill sel in StaticDatar.GetSingle().m_NSkill_list)
        {
            if (m_class_skill_dic[m_current_hero.sid].Contains(sel.id))
            {
                m_skill_name_list.Add(sel.Coll[0].n);
                m_skill_list.Add(sel);
            }
        }


        m_skill_selecter.SetInfo(m_skill_name_list, RefreshSkillIndex, false,m_skill_index);
        RefreshSkillIndex(m_skill_index);
    }

    /// <summary>
    /// Only player classes get resource slots. Entries step by res_unit and stop at the first one
    /// above res_max, with six at most. Example: unit 20 and max 50 give 0, 20 and 40. Monsters
    /// hide the rune and slot selectors and always use slot 0.
    /// </summary>
    private void RefreshRunePosIndex(int _index)
    {
        m_rune_pos_index = _index;
        m_current_sub_skill = m_current_skill.Coll[m_rune_pos_index];
        m_move_lock_bar.SetValue(m_current_sub_skill.hy);
        m_rotate_lock_bar.SetValue(m_current_sub_skill.rlt);

        m_current_slot = 0;
        m_slot_name_list.Clear();


        string cost_name = "";
        if (m_current_hero.m_type == SpriteType.SELF)
        {
            cost_name = GetCostName((FightResType)(m_current_hero.jd.cost_res));
            for (int i = 0; i < 6; i++)
            {
                if (i * m_current_hero.jd.res_unit > m_current_hero.jd.res_max)
                    break;

                m_slot_name_list.Add(cost_name + i * m_current_hero.jd.res_unit);
            }

            m_slot_selecter.SetInfo(m_slot_name_list, RefreshSlotIndex, true, m_current_slot);
            m_slot_selecter.gameObject.SetActive(true);
            m_rune_selecter.gameObject.SetActive(true);
        }
        else
        {
            m_slot_selecter.gameObject.SetActive(false);
            m_rune_selecter.gameObject.SetActive(false);
        }

        RefreshSlotIndex(m_current_slot);
    }

    /// <summary>
    /// Returns a fixed label for each of the six resource types, and "Null" for any other value.
    /// </summary>
    private string GetCostName(FightResType _res_type)
    {
        switch (_res_type)
        {
            
            case FightResType.NU_QI:
                return "怒气";
            
            case FightResType.SHENG_NENG:
                return "圣能";

            case FightResType.SHA_YI:
                return "杀意";

            case FightResType.JI_ZHONG:
                return "集中";

            case FightResType.AO_NENG:
                return "奥能";

            case FightResType.FU_YIN:
                return "福音";
        }


        return "Null";
    }

    /// <summary>
    /// The chosen hero takes the fixed left-start id, and a new client sprite attached to the
    /// existing m_core_self replaces m_self in the engine. If the old m_self was current, m_current
    /// is cleared before the swap and refocused on the new sprite afterwards.
    /// </summary>
    private void RefreshModelIndex(int _index)
    {
        m_occ_index = _index;
        m_occ_selecter_new.SetIndex(m_occ_index);
        m_current_hero = m_hero_list[m_occ_index];
        m_current_hero.id = R3Def.mc_left_id_begin;

        bool make_current = false;
        if (m_current == m_self)
        {
            make_current = true;
            m_current = null;
        }

        ClientSprite another = new ClientSprite(m_current_hero);
        another.JiHuo(m_core_self);

        m_engine.ChangeSprite(m_self, another);
        m_self = m_engine.GetSprite(R3Def.mc_left_id_begin);


        if (make_current)
        {
            m_current = m_self;
            m_engine.Focus(m_current);
        }



        // Collects every animation clip whose entry id matches the hero's model id.
        m_ani_list.Clear();
        m_ani_sub_list.Clear();
        for (int i = 0; i < StaticDatar.GetSingle().m_ani_list.Count; i++)
        {
            JDani ani = StaticDatar.GetSingle().m_ani_list[i];
			if (ani.id == m_current_hero.model_id)
			{
				for (int j = 0; j < ani.Coll.Count; j++)
				{
					m_ani_list.Add(ani.Coll[j].name);
					m_ani_sub_list.Add(ani.Coll[j]);
				}
			}
		}


        RefreshSkillInfo();
    }

    /// <summary>
    /// Slot k shows entries k*20 through k*20+19 of the sub-skill's effect list and skips entries
    /// whose e is 0. Example: slot 2 covers entries 40 to 59. Pooled rows are reused in order, and
    /// any rows left over are hidden.
    /// </summary>
    private void RefreshSlotIndex(int _index)
    {
        m_current_slot = _index;


        float start_y = 0;
        int index = 0;
        for (int i = m_current_slot * 20; i < (m_current_slot + 1) * 20; i++)
        {
            if (i >= m_current_sub_skill.s_e_c.Count)
                break;

            SkillEffectInfo se = m_current_sub_skill.s_e_c[i];
            if (se.e == 0)
                continue;

            SkillEffectUnit unit = null;
            if (index >= m_effect_unit_list.Count)
            {
                unit = BuildSkillUnit(start_y);
                m_effect_unit_list.Add(unit);
            }
            else
            {
                unit = m_effect_unit_list[index];
                unit.gameObject.SetActive(true);
            }

            unit.transform.localPosition = new Vector3(0, start_y, 0);
            unit.Init(se);

            // NGUI calls SelectEffectB by name with the row's position in the pool, not its
            // position in the effect list.
            UIButton uiC = unit.GetComponentInChildren<UIButton>();
            EventDelegate ed = new EventDelegate(this, "SelectEffectB");
            ed.parameters[0] = new EventDelegate.Parameter(index);
            if (uiC != null)
            {
                EventDelegate.Set(uiC.onClick, ed);
            }

            start_y -= mc_ui_height;
            index++;
        }

        if (m_effect_unit_list.Count > index)
        {
            for (int i = index; i < m_effect_unit_list.Count; i++)
            {
                m_effect_unit_list[i].gameObject.SetActive(false);
            }
        }

        Play(true);
    }

	/// <summary>
	/// The unit that receives input and camera focus; it is null when nothing is selected.
	/// </summary>
	ClientSprite m_current = null;

    /// <summary>
    /// Choosing a skill resets the rune selection to sub-skill 0 and continues the chain, which
    /// ends in a forced Play.
    /// </summary>
    private void RefreshSkillIndex(int _index)
    {
        m_skill_index = _index;

		m_skill_selecter.SetIndex(m_skill_index);
        m_current_skill = m_skill_list[m_skill_index];

        m_rune_pos_name_list.Clear();
        for (int i = 0; i < m_current_skill.Coll.Count; i++)
        {
            m_rune_pos_name_list.Add("[" + m_current_skill.Coll[i].n + "]");
        }

        m_rune_pos_index = 0;

        m_rune_selecter.SetInfo(m_rune_pos_name_list, RefreshRunePosIndex, true, m_rune_pos_index);
        RefreshRunePosIndex(m_rune_pos_index);
    }

    /// <summary>
    /// _index is a row position in the pool, so it stays valid for every visible row.
    /// </summary>
    public void SelectEffectB(int _index)
    {
        m_effect_maker.Show(m_effect_unit_list[_index].GetRawInfo());
    }

    /// <summary>
    /// Looks up the clip by name; a name that is not in m_ani_list gives -1 and the lookup throws.
    /// </summary>
    public float GetAniTick(string _ani,int _index)
    {
        int ani_index = m_ani_list.IndexOf(_ani);
        return m_ani_sub_list[ani_index].spec_time[_index];
    }

	public List<string> GetAniList()
	{
		return m_ani_list;
	}


    public List<string> GetSeList()
    {
        return m_se_name_list;
    }

    public List<string> GetFxList()
    {
        return m_fx_name_list;
    }


    public UIToggle m_parea_tog;

	public UIToggle m_sound_tog;
	public UIToggle m_fx_tog;
    public UIToggle m_dead_tog;
    public UIToggle m_low_tog;

	/// <summary>
	/// Each toggle handler applies its toggle's value and saves it under the key Start reads. This
	/// one also switches the area display on every sprite at once.
	/// </summary>
	public void PAreaB()
	{
        Single<FightState>.Instance.ShowPArea = m_parea_tog.value;
		if (Single<FightState>.Instance.ShowPArea)
			PlayerPrefs.SetInt("ToolPAreaOpen", 1);
		else
			PlayerPrefs.SetInt("ToolPAreaOpen", 0);

		for (int i = 0; i < m_engine.GetSpriteList().Count; i++)
		{
			m_engine.GetSpriteList()[i].SwitchAreaShow(Single<FightState>.Instance.ShowPArea);
		}
	}

    public void LowFxB()
    {
        Single<FightState>.Instance.EditLowQua = m_low_tog.value;
        if (Single<FightState>.Instance.EditLowQua)
            PlayerPrefs.SetInt("ToolEditLowQua", 1);
        else
            PlayerPrefs.SetInt("ToolEditLowQua", 0);
    }

    public void SoundB()
{
	SoundMgr.GetSingle().m_se_on = m_sound_tog.value;
    if (SoundMgr.GetSingle().m_se_on)
        PlayerPrefs.SetInt("ToolSeOpen", 1);
    else
        PlayerPrefs.SetInt("ToolSeOpen", 0);
}

public void FxB()
{
    FxMgr.GetSingle().mEditModel = m_fx_tog.value;
    
        if (FxMgr.GetSingle().mEditModel)
            PlayerPrefs.SetInt("ToolFxOpen", 1);
        else
            PlayerPrefs.SetInt("ToolFxOpen", 0);
    }




    public UILabel m_show_detail_label;
    private bool m_show_detail = false;
	private FocusDizuo m_self_dizuo;
	public GameObject m_ad_root;

    public GameObject[] AutoActiveList;

    /// <summary>
    /// Shows or hides the detail panel and changes the button label using strings from the static
    /// string table.
    /// </summary>
    public void SwitchDetailB()
    {
        m_show_detail = !m_show_detail;
        m_ad_root.SetActive(m_show_detail);

        if (m_show_detail)
            m_show_detail_label.text = StaticDataMgr.GetStr("ToolHideDetail");
        else
            m_show_detail_label.text = StaticDataMgr.GetStr("ToolShowDetail");
    }

    /// <summary>
    /// Messages queued by Play and the spawn key; Update hands them to the core engine and clears
    /// the list.
    /// </summary>
    List<IDriveMsg> m_drive_list = new List<IDriveMsg>();
    /// <summary>
    /// Id of a freshly spawned sprite that should become current once it appears; -1 means none.
    /// </summary>
    int m_need_focus_id = -1;
}
