/*
 * Drives the button for the sprite's girl-god skill, mirroring state owned by the CoreGirlGod
 * fetched in SetInfo rather than running its own timer. Each Update copies the god's cooldown,
 * updates number, fill and color when it changes, and reloads icon and skill data when the current
 * god id changes. Once the god reports finished, the button stays gray and clicks are ignored.
 * Click follows the same target-choice steps as the skill button but through R3SkillDef helpers,
 * and UseSkill sends a DmUseGod through OnlineMgr or the input driver.
 */
using UnityEngine;
using ResourceLoad;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;

public class GodSkillUnit : MonoBehaviour {
    const float mc_close_guide_dis = 0.2f;
    ClientEngine m_client_engine;

    ClientSprite m_self;
    InputDriver m_driver;
    R3FightSkillInfo m_skill_info;
    JDNSkillSub m_raw_data;
    ObscuredBool m_close = false;
    ObscuredBool m_show = true;
    ObscuredBool m_real_show = true;

    public UISprite m_back;
    public UISprite m_front;
    public UIButton m_button;
    public TexNumer m_cd_numer;
    ObscuredFloat m_cd;
    Rect m_rect;
    public UIAnimController m_click_ani;
    public UIAnimController m_cd_ani;
    public GameObject m_active_root;

    CoreGirlGod m_god;
    ObscuredInt m_current_god_id;
    /// <summary>
    /// Set once the god reports finished; Update then returns early and stops tracking cooldown and
    /// god id, until SetInfo resets it.
    /// </summary>
    ObscuredBool m_finish = false;

	void Start ()
    {
	}
	
    // Update is called once per frame
	void Update ()
    {
        if (m_god != null)
        {
            if (m_god.IsFinish())
            {
                m_front.color = ColorHelper.SGrayColor;
                m_finish = true;
                return;
            }
            else
            {
                // Visuals change only when the god's cooldown differs from the copy: 4.2 of a 10
                // second maximum shows 5 and fill 0.58, and exactly zero restores the full white
                // icon and plays the ready animation.
                if (m_cd != m_god.GetCD())
                {
                    m_cd = m_god.GetCD();
                    if (m_cd > 0.0f)
                    {
                        m_cd_numer.set_number((int)(float)m_cd + 1, 0);
                        m_front.fillAmount = 1.0f - m_cd / m_god.GetMaxCD();
                        m_front.color = ColorHelper.SGrayColor;
                    }
                    else  if (m_cd == 0.0f)
                    {
                        m_front.fillAmount = 1.0f;
                        m_cd_numer.close();
                        m_cd_ani.Play(null);
                        m_front.color = Color.white;
                    }
                }

                if (m_current_god_id != m_god.GetCurrentGodId())
                {
                    m_current_god_id = m_god.GetCurrentGodId();
                    RefreshGod();
                }
            }
        }
        m_rect.x = transform.localPosition.x;
        m_rect.y = transform.localPosition.y;
	}

    public void SetInfo(ClientEngine _client, ClientSprite _self, InputDriver _driver)
    {
        m_finish = false;
        m_client_engine = _client;
        m_self = _self;
        m_driver = _driver;
        m_god = _self.GetCore().GetGirlGod();
        m_current_god_id = m_god.GetCurrentGodId();
        m_front.color = Color.white;
        RefreshGod();
    }

    void RefreshGod()
    {
        // The pet table is keyed by the god id divided by 1000 in integer division, so id 12003
        // uses key 12.
        m_front.spriteName = StaticDatar.G.m_petBase_dic[m_current_god_id/1000].icon;
        SetSkill(m_god.GetCurrentSkillId());
    }

    private void SetSkill(int _skill_id)
    {
        // Always takes index 0 of the skill's Coll list, then resets the fill and hides the
        // number.
        m_raw_data = StaticDatar.G.m_NSkill_dic[_skill_id].Coll[0];
        m_active_root.SetActive(true);
        m_front.fillAmount = 1.0f;
        m_cd_numer.close();
    }

    public JDNSkillSub GetSkillInfo()
    {
        return m_raw_data;
    }

    public void Click()
    {
        if(m_finish)
            return;
        if (m_self.GetCore().GetHp() <= 0)
            return;
        if (m_real_show)
        {
            m_click_ani.Play(null);
        }

        // Under auto fight without player control, a click only hands control to the player and
        // records a god request in FightState; the skill is not used on that click.
        if (Single<FightState>.Instance.IsAutoFight && !Single<FightState>.Instance.IsPlayerControl)
        {
            Single<FightState>.Instance.IsPlayerControl = true;
            Single<FightState>.Instance.PlayerWantUseSkill = -1;
            Single<FightState>.Instance.PlayerWantUseGod = true;
            return;
        }

        // base 过滤
        if (BaseFilter())
            return;

        SkillActionType action_type = (SkillActionType)m_raw_data.a_t;

        ClientSprite attack_target = R3SkillDef.AttackAreaCheck(m_client_engine,m_self,m_raw_data);
        ClientSprite search_target = R3SkillDef.SearchAreaCheck(m_client_engine,m_self,m_raw_data);
        if (action_type == SkillActionType.NORMAL)
        {
            UseSkill();
        }
        else if (attack_target != null)
        {
            m_self.Focus(attack_target);
            UseSkill();
        }
        else if (search_target != null)
        {
            m_self.Focus(search_target);
            switch (action_type)
            {
                case SkillActionType.MOVE_TAKE:
                case SkillActionType.MOVE_NO_TAKE:
                    //优先寻路
                    Vector3 to_me = m_self.GetPos() - m_self.GetTarget().GetPos();
                    to_me.y = 0;
                    // The move request carries the god's current skill id, not a stored id.
                    DmCloseTo m = new DmCloseTo(m_self.GetID(),
                                                m_self.GetTarget().GetID(),
                                                m_raw_data.a_a * 0.01f - mc_close_guide_dis,
                                                m_god.GetCurrentSkillId());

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

    void UseSkill()
    {
        bool no_target = false;
        if (m_raw_data.t_t == 1 && m_raw_data.t_a[0] == 0)
            no_target = true;
        // fliter
        if (!no_target && m_self.GetTarget() != null && R3SkillDef.TargetFilter(m_raw_data, m_self.GetCore(), m_self.GetTarget().GetCore(), false))
            return;


        // A missing target passes the filter above, so it is caught here: a warning is logged and
        // nothing is sent.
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
        // Taken from MP only when c_r is positive and MP is at least c_m: all of MP when b_c_a is
        // 1, else MP capped at c_ma, so MP 80 with c_ma 50 gives 50.
        int frame_eff_hp = 0;

        if (m_raw_data.c_r > 0 && m_self.GetCore().GetMp() >= m_raw_data.c_m)
        {
            // 吸蓝的固定值是倍数
            if (m_raw_data.b_c_a == 1)
            {
                frame_eff_hp = m_self.GetCore().GetMp();
            }
            else
            {
                frame_eff_hp = Mathf.Min(m_self.GetCore().GetMp(), m_raw_data.c_ma);
            }
        }

        // Throttle shared through FightState.m_ctime: a use within 0.1 seconds of the last
        // accepted one is dropped with a warning, and the time is recorded before sending, so a
        // failed sync still counts.
        if (Time.time - Single<FightState>.Instance.m_ctime > 0.1f)
        {
            Single<FightState>.Instance.m_ctime = Time.time;
        }
        else
        {
            Debug.LogWarning("quick mul skill take!");
            return;
        }

        // No local cooldown is started here; the shown cooldown comes from the god in Update.
        DmUseGod m = new DmUseGod(m_self.GetID(), use_target, m_self.GetPos(), m_self.GetGo().transform.forward);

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
    }

    public int GetID()
    {
        return m_skill_info.id;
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
    /// Only the sprites and the number are toggled; m_active_root stays as SetSkill left it.
    /// </summary>
    void RefreshShow()
    {
        m_real_show = m_show && !m_close;
        m_back.enabled = m_cd_numer.enabled = m_front.enabled = m_real_show;
        m_cd_numer.gameObject.SetActive(m_real_show);
    }
}
