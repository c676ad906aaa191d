/*
 * Drives one skill button in the fight UI: it tracks the skill's cooldown, grays and fills the
 * icon as it counts down, and turns a click into a skill-use or move-closer message. SetInfo must
 * run before Update and Click, since it binds the engine, the sprite, the input driver and the
 * skill data they read. Click passes BaseFilter, picks a target with AttackAreaCheck or
 * SearchAreaCheck, then either calls UseSkill or sends a DmCloseTo; messages go to OnlineMgr when
 * the fight needs a socket and to the input driver otherwise. UseSkill starts the cooldown and can
 * swap the button to a follow-up skill for a timed window, after which Update restores the base
 * skill with its saved cooldown. In LIMIT mode the button shows only a level tip and ignores
 * clicks and state refreshes.
 */
using UnityEngine;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;
using ResourceLoad;

public class GirlGodUnit : MonoBehaviour {
    public enum Mode
    {
        LIMIT,
        NORMAL,
    }
    /// <summary>
    /// The DmCloseTo distance is the attack range minus this, so with a_a 300 the sprite is asked
    /// to close to 3.0 - 0.2 = 2.8 units.
    /// </summary>
    const float mc_close_guide_dis = 0.2f;
    Mode m_mode;
    ClientEngine m_client_engine;

    ClientSprite m_self;
    InputDriver m_driver;
    R3HeroInfo m_raw_hero;
    R3FightSkillInfo m_skill_info;
    /// <summary>
    /// m_id is the skill currently on the button; m_base_id is the skill given to SetInfo, which is
    /// restored when a follow-up skill's window ends.
    /// </summary>
    ObscuredInt m_id;
    ObscuredInt m_base_id;
    JDNSkillSub m_raw_data;
    ObscuredBool m_close = false;
    ObscuredBool m_show = true;
    /// <summary>
    /// m_real_show is m_show &amp;&amp; !m_close, recomputed in RefreshShow; icon loads and
    /// cooldown visuals are skipped while it is false.
    /// </summary>
    ObscuredBool m_real_show = true;

    public UISprite m_back;
    public UISprite m_front;
    public UIButton m_button;
    public TexNumer m_cd_numer;
    /// <summary>
    /// m_cd counts down in seconds from m_cd_max, and zero means ready; m_base_cd holds the base
    /// skill's remaining cooldown while a follow-up skill is shown.
    /// </summary>
    ObscuredFloat m_cd;
    ObscuredFloat m_cd_max;
    ObscuredFloat m_base_cd;
    Rect m_rect;
    public UILabel m_quick_tiper;
    public UIAnimController m_click_ani;
    public UIAnimController m_cd_ani;
    public GameObject m_tiper_root;
    public GameObject m_active_root;
    public GameObject m_dis_root;
    public UILabel m_limit_tiper;

    ObscuredInt m_fw = 0;
    /// <summary>
    /// Seconds left before the base skill comes back; -1 means no follow-up window is running.
    /// </summary>
    ObscuredFloat m_parent_tick = -1.0f;

    	// Use this for initialization
	void Start ()
    {
        RefreshState();
        // Rect size follows the UI adjust offset; its position is copied from the local position
        // every Update.
        m_rect.width = 100*UIdef.GetAdjustOffset();
        m_rect.height = 100 * UIdef.GetAdjustOffset();
	}
	
	// Update is called once per frame
	void Update ()
    {
        // At zero the cooldown is clamped, RefreshState whitens the button and the ready animation
        // plays. Otherwise the number shows whole seconds plus one and the fill grows: m_cd 2.3 of
        // m_cd_max 5 shows 3 and fill 1 - 2.3/5 = 0.54.
        if (m_cd > 0.0f)
        {
            m_cd -= Time.deltaTime;
            if (m_cd <= 0.0f)
            {
                m_cd = 0.0f;
                RefreshState();
                if (m_real_show)
                {
                    m_front.fillAmount = 1.0f;
                    m_cd_numer.close();
                    m_cd_ani.Play(null);
                }
            }
            else
            {
                if (m_real_show)
                {
                    m_cd_numer.set_number((int)(float)m_cd + 1, 0);
                    m_front.fillAmount = 1.0f - m_cd / m_cd_max;
                }
            }
        }
        // The saved base cooldown keeps ticking while a follow-up skill is shown, so the base
        // skill resumes with only the time that is still left.
        if (m_base_cd > 0.0f)
        {
            m_base_cd -= Time.deltaTime;
            if (m_base_cd < 0.0f)
                m_base_cd = 0.0f;
        }

        if (m_parent_tick > 0.0f)
        {
            m_parent_tick -= Time.deltaTime;
            // The follow-up window has ended: reload the base skill at index m_fw with its
            // remaining saved cooldown.
            if (m_parent_tick <= 0.0f)
            {
                m_parent_tick = -1.0f;
                SetSkillData(m_base_id, m_fw, m_base_cd);
            }
        }
        m_rect.x = transform.localPosition.x;
        m_rect.y = transform.localPosition.y;
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// Shows the disabled root with the level plus a localized suffix, and switches to LIMIT mode,
    /// which makes Click and RefreshState return at once.
    /// </summary>
    public void SetLimit(int _level)
    {
        m_dis_root.SetActive(true);
        m_active_root.SetActive(false);
        m_limit_tiper.text = _level + StaticDataMgr.GetStr("Ji");
        m_mode = Mode.LIMIT;
    }

    public void SetInfo(ClientEngine _client,ClientSprite _self, InputDriver _driver,R3HeroInfo _hero, R3FightSkillInfo _info, JDNSkillSub _skill_info,int _index)
    {
        m_client_engine = _client;
        m_self = _self;
        m_driver = _driver;
        m_raw_hero = _hero;
        m_skill_info = _info;
        // Both ids start as the given skill, and m_fw is kept so the base skill can later be
        // reloaded from the same index of its Coll list.
        m_base_id = m_id = m_skill_info.id;
        m_fw = m_skill_info.fw;
        m_quick_tiper.text = _index.ToString();
        // Starts with no cooldown, so RefreshState below shows the button as ready.
        SetSkillData(m_skill_info.id,m_skill_info.fw,0.0f);
        RefreshState();
        m_active_root.SetActive(true);
        m_dis_root.SetActive(false);
        m_mode = Mode.NORMAL;
        m_front.fillAmount = 1.0f;
        m_cd_numer.close();
    }

    /// <summary>
    /// Loads entry _fw of skill _id, requests its icon only while visible, and sets the cooldown.
    /// The table cd is in milliseconds, so cd 8000 gives m_cd_max 8. Unlike Update, the number here
    /// is truncated, so _cd 2.5 shows 2.
    /// </summary>
    private void SetSkillData(int _id, int _fw,float _cd)
    {
        m_id = _id;
        m_raw_data = StaticDatar.G.m_NSkill_dic[m_id].Coll[_fw];
        if (m_real_show)
        {
            // HUFU skills load the icon named in the fight skill info; all others load the skill
            // icon named by m_raw_data.i.
            if (m_skill_info.ctype == R3FightSkillClassType.HUFU)
            {
                Single<TextureHandler>.Instance.LoadIconByName(m_skill_info.shipin_icon, IconLoadDel);
            }
            else
            {
                Single<TextureHandler>.Instance.LoadSkillIcon(m_raw_data.i.ToString(), IconLoadDel);
            }
        }

        m_cd_max = m_raw_data.cd / 1000.0f;
        m_cd = _cd;
        if (m_cd == 0.0f)
            m_cd_numer.close();
        else
            m_cd_numer.set_number((int)(float)m_cd, 0);
    }

    public void MpChange()
    {
        RefreshState();
    }

    /// <summary>
    /// Icon load callback: assigns the loaded texture and enables the front sprite.
    /// </summary>
    void IconLoadDel(Texture2D _icon)
    {
        m_front.mainTexture = _icon;
        m_front.enabled = true;
    }

    /// <summary>
    /// Sets the icon and every button color state to white when ready, or to gray while the
    /// cooldown runs.
    /// </summary>
    void RefreshState()
    {
        if(m_mode == Mode.LIMIT)
            return;

        if (m_cd == 0.0f)
        {
            m_front.color = m_button.disabledColor
                  = m_button.pressed
                  = m_button.hover
                 = m_button.defaultColor
                 = Color.white;
        }
        else
        {
            m_front.color = m_button.disabledColor
                  = m_button.pressed
                  = m_button.hover
                 = m_button.defaultColor
                 = ColorHelper.SGrayColor;

        }


    }

    public void TryUseSkill()
    {
        
    }

    public JDNSkillSub GetSkillInfo()
    {
        return m_raw_data;
    }

    /// <summary>
    /// Order of choice: a NORMAL action uses the skill at once. Otherwise a target inside attack
    /// range is focused and used; failing that, the nearest target in search range is focused and
    /// handled by action type. If neither exists, only MOVE_TAKE and NO_MOVE_TAKE still try
    /// UseSkill, which then relies on the sprite's existing target.
    /// </summary>
    public void Click()
    {
        if(m_mode == Mode.LIMIT)
            return;
        if (m_self.GetCore().GetHp() <= 0)
            return;
        if (m_real_show)
        {
            m_click_ani.Play(null);
        }
        // base 过滤
        if (BaseFilter())
            return;

        SkillActionType action_type = (SkillActionType)m_raw_data.a_t;

        ClientSprite attack_target = AttackAreaCheck();
        ClientSprite search_target = SearchAreaCheck();
        if (action_type == SkillActionType.NORMAL)
        {
            UseSkill();
        }
        else if (attack_target != null)
        {
            m_client_engine.Focus(attack_target);
            m_self.Focus(attack_target);
            UseSkill();
        }
        else if( search_target != null)
        {
            m_client_engine.Focus(search_target);
            m_self.Focus(search_target);
            switch (action_type)
            {
                case SkillActionType.MOVE_TAKE:
                case SkillActionType.MOVE_NO_TAKE:
                    //优先寻路
                    Vector3 to_me = m_self.GetPos() - m_self.GetTarget().GetPos();
                    to_me.y = 0;
                    DmCloseTo m = new DmCloseTo(m_self.GetID(),
                                                m_self.GetTarget().GetID(), 
                                                m_raw_data.a_a * 0.01f - mc_close_guide_dis,
                                                m_id);

                    // In a networked fight the message is dropped when OnlineMgr cannot sync;
                    // offline it goes straight to the input driver.
                    if (Single<FightState>.Instance.NeedSocket())
                    {
                        if (OnlineMgr.GetSingle().CanSync())
                        {
                            OnlineMgr.GetSingle().SendSyncInfo(m.GetMsg(), m);
                        }
                        else
                            return;
                    }
                    else
                        m_driver.SendMsg(m);
                    break;
                case SkillActionType.NO_MOVE_TAKE:
                case SkillActionType.NO_MOVE_NO_TAKE:
                    UseSkill();
                    break;
                // COOL_TAKE with only a search-range target does nothing beyond the focus set
                // above.
                case SkillActionType.COOL_TAKE:
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (action_type)
            {
                case SkillActionType.MOVE_TAKE:
                case SkillActionType.NO_MOVE_TAKE:
                    UseSkill();
                    break;
                default:
                    break;
            }        
        }

    }

    /// <summary>
    /// Returns a living sprite within a_a * 0.01 units that fits t_a[0]; for ANY, t_a[1] of 1 means
    /// the same team, 2 the other team, and anything else any team. Each match overwrites the last,
    /// so the last match in list order wins, not the nearest.
    /// </summary>
    ClientSprite AttackAreaCheck()
    {
        // 是否满足选敌条件
        SkillTakeTargetLimit take_type = (SkillTakeTargetLimit)m_raw_data.t_a[0];
        ClientSprite action_target = null;

        for (int i = 0; i < m_client_engine.GetSpriteList().Count; i++)
        {
            ClientSprite cs = m_client_engine.GetSpriteList()[i];
            if (cs.Gcs().GetHp() <= 0)
                continue;
            if (Vector3.Distance(cs.GetPos(), m_self.GetPos()) <= m_raw_data.a_a * 0.01f)
            {
                switch (take_type)
                {
                    case SkillTakeTargetLimit.ANY:
                        if (m_raw_data.t_a[1] == 1)
                        {
                            if (cs.GetTeam() == m_self.GetTeam() && !TargetFilter(cs,false))
                                action_target = cs;
                        }
                        else if (m_raw_data.t_a[1] == 2)
                        {
                            if (cs.GetTeam() != m_self.GetTeam() && !TargetFilter(cs, false))
                                action_target = cs;
                        }
                        else if (!TargetFilter(cs, false))
                        {
                            action_target = cs;
                        }
                        break;
                    case SkillTakeTargetLimit.ENEMY:
                        if (cs.GetTeam() != m_self.GetTeam() && !TargetFilter(cs, false))
                            action_target = cs;
                        break;
                    case SkillTakeTargetLimit.TEAM:
                        if (cs.GetTeam() == m_self.GetTeam()&& !TargetFilter(cs, false))
                            action_target = cs;
                        break;
                }
            }
        }
        return action_target;
    }

    ClientSprite SearchAreaCheck()
    {
        // 是否满足索敌条件
        SkillTakeTargetLimit take_type = (SkillTakeTargetLimit)m_raw_data.t_a[0];
        // Same team rules as AttackAreaCheck, but over s_a * 0.01 units and keeping the nearest
        // match. dis starts at 99999 so the first match always wins, and only strictly closer
        // sprites are tested, so the earlier sprite wins ties.
        float dis = 99999.0f;
        ClientSprite action_target = null;

        for (int i = 0; i < m_client_engine.GetSpriteList().Count; i++)
        {
            ClientSprite cs = m_client_engine.GetSpriteList()[i];
            if (cs.Gcs().GetHp() <= 0)
                continue;
            if (Vector3.Distance(cs.GetPos(), m_self.GetPos()) <= m_raw_data.s_a * 0.01f)
            {
                float now_dis = Vector3.Distance(cs.GetPos(), m_self.GetPos());
                if (now_dis < dis)
                {
                    switch (take_type)
                    {
                        case SkillTakeTargetLimit.ANY:
                            if (m_raw_data.t_a[1] == 1)
                            {
                                if (cs.GetTeam() == m_self.GetTeam() && !TargetFilter(cs, false))
                                {
                                    action_target = cs;
                                    dis = now_dis;
                                }
                            }
                            else if (m_raw_data.t_a[1] == 2)
                            {
                                if (cs.GetTeam() != m_self.GetTeam() && !TargetFilter(cs, false))
                                {
                                    action_target = cs;
                                    dis = now_dis;
                                }
                            }
                            else if (!TargetFilter(cs, false))
                            {
                                action_target = cs;
                                dis = now_dis;
                            }
                            break;
                        case SkillTakeTargetLimit.ENEMY:
                            if (cs.GetTeam() != m_self.GetTeam() && !TargetFilter(cs, false))
                            {
                                action_target = cs;
                                dis = now_dis;
                            }
                            break;
                        case SkillTakeTargetLimit.TEAM:
                            if (cs.GetTeam() == m_self.GetTeam() && !TargetFilter(cs, false))
                            {
                                action_target = cs;
                                dis = now_dis;
                            }
                            break;
                    }

                }
            }
        }
        return action_target;
    }

    /// <summary>
    /// Returns true to block the click. The core permission check runs first and shows no popup,
    /// then own HP, then the cooldown.
    /// </summary>
    bool BaseFilter()
    {

        if (!m_self.GetCore().CanUseSkill(m_raw_data))
            return true;

        if (m_self.Gcs().GetHp() <= 0)
        {
            Utility.ShowPopView(2);
            return true;
        }

        if (m_cd > 0.0f)
        {
            Utility.ShowPopView(13);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns true to reject a target. Any t_t other than NORMAL never rejects, and ANY accepts
    /// every target whatever t_a[1] is. ENEMY and TEAM reject a null, dead or wrong-team target,
    /// with a popup only when _show_tip is true.
    /// </summary>
    bool TargetFilter(ClientSprite _target , bool _show_tip)
    {
        SkillTakeLimit tl = (SkillTakeLimit)m_raw_data.t_t;
        if (tl != SkillTakeLimit.NORMAL)
            return false;

        SkillTakeTargetLimit take_type = (SkillTakeTargetLimit)m_raw_data.t_a[0];
        switch (take_type)
        {
            case SkillTakeTargetLimit.ANY:
                switch (m_raw_data.t_a[1])
                {
                    case 0:
                        break;
                    case 1:
                        break;
                    case 2:
                        break;
                }
                return false;
            case SkillTakeTargetLimit.ENEMY:
                if (_target == null)
                {
                    if (_show_tip)
                        Utility.ShowPopView(StaticDataMgr.GetStr("FightNoTargetLimit"));
                    return true;
                }
                if (_target.Gcs().GetHp() <= 0)
                {
                    if (_show_tip)
                        Utility.ShowPopView(2);
                    return true;
                }
                if (_target.GetTeam() == m_self.GetTeam())
                {
                    if (_show_tip)
                        Utility.ShowPopView(1);
                    return true;
                }

                return false;

            case SkillTakeTargetLimit.TEAM:
                if (_target == null)
                {
                    if (_show_tip)
                        Utility.ShowPopView(StaticDataMgr.GetStr("FightNoTargetLimit"));
                    return true;
                }
                if (_target.Gcs().GetHp() <= 0)
                {
                    if (_show_tip)
                        Utility.ShowPopView(2);
                    return true;
                }
                if (_target.GetTeam() != m_self.GetTeam())
                {
                    if (_show_tip)
                        Utility.ShowPopView(1);
                    return true;
                }
                return false;

            default:
                return false;
        }

    }

    /// <summary>
    /// A skill with t_t 1 and t_a[0] 0 needs no target and sends -1 as the target id; every other
    /// skill needs a current target that passes TargetFilter.
    /// </summary>
    void UseSkill()
    {
        bool no_target = false;
        if (m_raw_data.t_t == 1 && m_raw_data.t_a[0] == 0)
            no_target = true;
        // fliter
        if (!no_target && TargetFilter(m_self.GetTarget(), false))
            return;


        int use_target = -1;
        if (!no_target)
        {
            if (m_self.GetTarget() != null)
            {
                use_target = m_self.GetTarget().GetID();
            }
            else
            {
                Debug.LogWarning("Skill no area ,must need a targe!");
                return;
            }
        }
        ClientSprite target = m_self.GetTarget();


        DmUseSkillSim m = new DmUseSkillSim(m_self.GetID(),m_id,use_target,m_self.GetPos(),m_self.GetGo().transform.forward);

        if (Single<FightState>.Instance.NeedSocket())
        {
            if (OnlineMgr.GetSingle().CanSync())
            {
                OnlineMgr.GetSingle().SendSyncInfo(m.GetMsg(),m);
            }
            else
                return;
        }
        else
            m_driver.SendMsg(m);
        // The cooldown starts only after the message is handed on; when sync is unavailable the
        // method returned above and no cooldown starts.
        m_cd = m_cd_max;

        // 父技能存储
        if (m_raw_data.p > 0)
        {
            // A positive p swaps the button to that skill at index 0 with no cooldown, saving the
            // just-started cooldown in m_base_cd; p_t is in milliseconds, so p_t 3000 gives a 3
            // second window.
            m_base_cd = m_cd;
            SetSkillData(m_raw_data.p, 0, 0.0f);
            m_parent_tick = m_raw_data.p_t * 0.001f;
        }
        else if (m_id != m_base_id)
        {
            // Using the follow-up skill itself restores the base skill at once, so its saved
            // cooldown replaces the one just set, and the pending timer is cancelled.
            SetSkillData(m_base_id,m_fw,m_base_cd);
            m_parent_tick = -1.0f;
        }

    }

    /// <summary>
    /// Can only lengthen the cooldown: a _cd above the remaining time becomes both the remaining
    /// and the maximum time, and the button turns gray when visible.
    /// </summary>
    public void Take(float _cd,bool _hit)
    {
        if (_cd > m_cd)
        {
            m_cd_max = m_cd = _cd;
            if (m_real_show)
            {
                m_front.color = m_button.disabledColor
                  = m_button.pressed
                  = m_button.hover
                 = m_button.defaultColor
                 = ColorHelper.SGrayColor;
            }
        }
    }


    public string GetIconId()
    {
        return m_raw_data.i.ToString();
    }

    public int GetID()
    {
        return m_id;
    }

    public void SetShow(bool _show)
    {
        m_show = _show;
        RefreshShow();
    }
    public void SetClose(bool _close)
    {
        m_close = _close;
        RefreshShow();
    }
    /// <summary>
    /// Only the root for the current mode is toggled, so the other root keeps the state SetInfo or
    /// SetLimit left it in.
    /// </summary>
    void RefreshShow()
    {
        m_real_show = m_show && !m_close;
        m_back.enabled = m_cd_numer.enabled = m_front.enabled = m_real_show;
        m_cd_numer.gameObject.SetActive(m_real_show);
        m_tiper_root.SetActive(m_real_show);
        switch (m_mode)
        {
            case Mode.LIMIT:
                m_dis_root.SetActive(m_real_show);
                break;
            case Mode.NORMAL:
                m_active_root.SetActive(m_real_show);
                break;
        }
    }

    public Mode GetMode()
    {
        return m_mode;
    }
}
