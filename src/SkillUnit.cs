/*
 * One skill button in the fight bar. SetInfo binds it to a skill of the player's core and its
 * static data, and picks which front widget shows the icon. Update mirrors the cooldown and
 * resource state into fill, colour and effect each frame. Click runs the checks, target selection
 * and either a use-skill or an approach message, sent online when the fight needs a socket or to
 * the local InputDriver otherwise. SetShow, SetClose and SetLimit toggle visibility and mode.
 */
using UnityEngine;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;
using ResourceLoad;

public class SkillUnit : MonoBehaviour
{
    /// <summary>
    /// Subtracted from the approach distance in Click, so the approach target is a little inside
    /// the skill reach.
    /// </summary>
    private const float mc_close_guide_dis = 0.2f;//预留的关闭距离
    /// <summary>
    /// Checked in UseSkill against FightState.m_ctime, which lives on a shared singleton. The
    /// interval therefore applies across all skill buttons, not per button.
    /// </summary>
    public const float mc_use_dev_limit = 0.1f;//客户端按钮单击最小间隔

	public enum Mode
	{
		LIMIT,
		NORMAL,
	}
	/// <summary>
	/// LIMIT means the skill is locked behind a level. Click ignores it and Update only hides its
	/// effect.
	/// </summary>
	private Mode m_mode;
	
    private ObscuredBool m_close = false;
    private ObscuredBool m_show = true;
    /// <summary>
    /// The combined result of m_show and !m_close, recomputed in RefreshShow. The async icon
    /// callback reads it too.
    /// </summary>
    private ObscuredBool m_real_show = true;
    private ObscuredBool m_res_fit = true;


	private ClientEngine m_client_engine;
	private ClientSprite m_self;
	private InputDriver m_driver;
	private R3FightSkillInfo m_skill_info;
	private CoreSkill m_core_skill;
	private JDNSkillSub m_raw_data;

    public UISprite m_back;
    public UISprite m_sub_back;
    public UITexture m_front;
	public UISprite m_s_front;
	public UISprite m_s_front1;
	/// <summary>
	/// Points to either m_front or m_s_front, chosen in SetInfo. Every fill and colour change goes
	/// through it.
	/// </summary>
	private UIBasicSprite m_front_w;
    public UIButton m_button;
	public TexNumer m_cd_numer;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_cd;


	/// <summary>
	/// Width and height are set in Start. Update keeps x and y equal to the button's local
	/// position.
	/// </summary>
	private Rect m_rect;

    public UIAnimController m_click_ani;
    public UIAnimController m_cd_ani;

	public GameObject m_tiper_root;
	public GameObject m_active_root;
	public GameObject m_dis_root;
	public UILabel m_limit_tiper;

    public GameObject m_fx;
	public GameObject m_fx_son;
	void Start()
	{
		// Scaled by the UI adjust factor, so the rect matches the on-screen size: a factor of 1.5
		// gives 150 by 150.
		m_rect.width = 100 * UIdef.GetAdjustOffset();
		m_rect.height = 100 * UIdef.GetAdjustOffset();
	}

	/// <summary>
	/// Shows the front fully filled again and hides the cooldown number.
	/// </summary>
	public void Release()
	{
		m_front_w.fillAmount = 1;
		if (m_s_front1 != null)
		{
			m_s_front1.fillAmount = 1;
		}
		m_cd_numer.close();
	}

	void Update()
	{
		// Does nothing until SetInfo has bound a core skill.
		if (m_core_skill == null)
		{
			return;
		}


		bool normal = true;

		if (m_mode == Mode.LIMIT)
		{
			normal = false;
			m_fx_son.SetActive(false);
		}
		else
		{
			// The cooldown visuals are recalculated only when the value changes. With CD 2.3 of
			// max 10, the number shows 3 because (int)2.3 + 1 = 3, and the fill is 1 - 0.23 =
			// 0.77.
			if(m_cd != m_core_skill.GetCD())
			{
				m_cd = m_core_skill.GetCD();

				if(m_cd > 0)
				{
					m_cd_numer.set_number((int)m_cd + 1);
					m_front_w.fillAmount = 1 - m_cd / m_core_skill.GetMaxCD();
					if (m_s_front1 != null)
					{
						m_s_front1.fillAmount = m_front_w.fillAmount;
					}
					normal = false;
					m_fx_son.SetActive(false);
					m_front_w.color = m_button.disabledColor = m_button.pressed = m_button.hover = m_button.defaultColor = ColorHelper.SGrayColor;
					if (m_s_front1 != null)
					{
						m_s_front1.color = m_front_w.color;
					}
				}
				else if (m_cd == 0)
				{
					m_front_w.fillAmount = 1;
					m_cd_numer.close();
					if (m_core_skill.ResOk())
					{
						m_cd_ani.Play(null);
					}
				}			
			}
			// Missing resources grey the button even when the cooldown is over.
			if (!m_core_skill.ResOk())
			{
				normal = false;
				m_fx_son.SetActive(false);
				m_front_w.color = m_button.disabledColor = m_button.pressed = m_button.hover = m_button.defaultColor = ColorHelper.SGrayColor;
			}

			if(m_res_fit != m_core_skill.ResOk())
			{
				m_res_fit = m_core_skill.ResOk();
			}
		}
		if (normal)
		{
			m_front_w.color = m_button.disabledColor = m_button.pressed = m_button.hover = m_button.defaultColor = Color.white;
			if (m_s_front1 != null)
			{
				m_s_front1.color = m_front_w.color;
			}
			// The glow effect is on only when the skill has a positive li value and current mp
			// reaches it. For example, with li 30, mp 30 shows it and mp 29 hides it.
			if ((m_core_skill.GetRawdata().li > 0)
				&& (m_self.GetCore().GetMp() >= m_core_skill.GetRawdata().li))
			{
				m_fx_son.SetActive(true);
			}
			else
			{
				m_fx_son.SetActive(false);
			}
		}

		m_rect.x = transform.localPosition.x;
		m_rect.y = transform.localPosition.y;


	}

	private void RefreshSkill()
	{

	}

	void OnGUI()
	{
	}

	/// <summary>
	/// Switches to the locked view and shows the required level followed by the localised suffix.
	/// </summary>
	public void SetLimit(int _level)
	{
		m_dis_root.SetActive(true);
		m_active_root.SetActive(false);
		m_fx_son.SetActive(false);
		m_limit_tiper.text = _level + StaticDataMgr.GetStr("Ji");

		m_mode = Mode.LIMIT;
	}

	/// <summary>
	/// Call before Update or Click can act. It also re-enters NORMAL mode, undoing an earlier
	/// SetLimit.
	/// </summary>
	public void SetInfo(ClientEngine _client
	                    , ClientSprite _self
	                    , InputDriver _driver
	                    , R3FightSkillInfo _info
		, JDNSkillSub _skill_info, int _index)
	{
		m_client_engine = _client;
		m_self = _self;
		m_driver = _driver;
		m_skill_info = _info;

		m_core_skill = m_self.GetCore().GetSkill((int)m_skill_info.id);
		// The static entry is looked up by skill id and then indexed by the fw value of the fight
		// skill info. An id missing from the dictionary would throw here.
		m_raw_data = StaticDatar.G.m_NSkill_dic[(int)m_skill_info.id].Coll[(int)m_skill_info.fw];

		// HUFU skills draw their icon from an atlas sprite by name. Other skills load a texture
		// asynchronously and receive it in IconLoadDel.
		if (m_skill_info.ctype == R3FightSkillClassType.HUFU)//清除上次的 需要切换显示板子
		{
			m_front_w = m_s_front;
			m_s_front.spriteName = m_skill_info.shipin_icon;
		}
		else
		{
			m_front_w = m_front;
			Single<ResourceLoad.TextureHandler>.Instance.LoadSkillIcon(m_raw_data.i.ToString(), IconLoadDel);
		}

		m_active_root.SetActive(true);
		m_dis_root.SetActive(false);

		m_mode = Mode.NORMAL;
		m_front_w.fillAmount = 1;
		if (m_s_front1 != null)
		{
			m_s_front1.fillAmount = 1;
		}
		m_cd_numer.close();

		// Turns off the built-in button sound on the first child UIButton, if there is one.
		var button = GetComponentInChildren<UIButton>();
		if (button != null)
			button.PlaySe = false;
	}

    /// <summary>
    /// Visibility is reapplied after assigning the texture, so an icon that arrives while the
    /// button is hidden stays hidden.
    /// </summary>
    void IconLoadDel(Texture2D _icon)
    {
        m_front_w.mainTexture = _icon;
        m_front_w.enabled = m_real_show;
    }

    /// <summary>
    /// Returns the raw data of the bound core skill. SetInfo must have run, or m_core_skill is
    /// null.
    /// </summary>
    public JDNSkillSub GetSkillInfo()
    {
        return m_core_skill.GetRawdata();
    }
    /// <summary>
    /// The checks run in order and the first failure ends the click. The order is: input blocked,
    /// limit mode, a dead owner, then the auto-fight takeover, BaseFilter, target-lock release and
    /// finally the action-type dispatch.
    /// </summary>
    public void Click()
    {
		if (GameCore.InputProxy.BlockInput)
			return;

		if (m_mode == Mode.LIMIT)
		{
			return;
		}

        if (m_self.GetCore().GetHp() <= 0)
        {
            return;
        }
		if(m_real_show)
        m_click_ani.Play(null);


        // During auto-fight the first click only records the wanted skill and hands control to the
        // player. It does not cast.
        if (Single<FightState>.Instance.IsAutoFight && !Single<FightState>.Instance.IsPlayerControl)
        {
            Single<FightState>.Instance.IsPlayerControl = true;
            Single<FightState>.Instance.PlayerWantUseSkill = m_core_skill.GetId();
            Single<FightState>.Instance.PlayerWantUseGod = false;
            return;
        }

        //基础过滤
        if (BaseFilter())
        {
            return;
        }

        // A living locked target beyond SyncDef.MaxTargetLockDis is unfocused and cleared before a
        // new target is searched.
        if(Single<FightState>.Instance.CurrentTarget != null 
		   && Single<FightState>.Instance.CurrentTarget.GetCore().GetHp() > 0 
		   && Vector3.Distance(m_self.GetPos(),Single<FightState>.Instance.CurrentTarget.GetPos()) > SyncDef.MaxTargetLockDis)
        {
            Debug.Log("锁定目标解除");
            m_client_engine.UnFocus(Single<FightState>.Instance.CurrentTarget);
            Single<FightState>.Instance.CurrentTarget = null;
        }

        SkillActionType atype = (SkillActionType)m_raw_data.a_t;

        // Two candidates are taken: one from the attack area and one from the wider search area.
        // The branches below prefer the attack-area one.
        ClientSprite select_target_hp = R3SkillDef.AttackAreaCheck(m_client_engine, m_self, m_raw_data);
        ClientSprite select_target_no_hp = R3SkillDef.SearchAreaCheck(m_client_engine, m_self, m_raw_data);

        // NORMAL skills cast at once, focusing the attack-area target even when it is null.
        // COOL_TAKE skills clear the focus and cast.
        if (atype == SkillActionType.NORMAL)
        {
            m_self.Focus(select_target_hp);
            UseSkill();
        }
		else if(atype == SkillActionType.COOL_TAKE)
		{
			m_self.Focus(null);
			UseSkill();
		}
        else if(select_target_hp != null)
        {
            m_client_engine.Focus(select_target_hp);
            m_self.Focus(select_target_hp);

            UseSkill();
        }
        else if(select_target_no_hp != null)
        {
            m_client_engine.Focus(select_target_no_hp);
            m_self.Focus(select_target_no_hp);

            switch(atype)
            {
                case SkillActionType.MOVE_TAKE:
                case SkillActionType.MOVE_NO_TAKE:

                    // delta is computed but not read in this case.
                    Vector3 delta = m_self.GetPos() - m_self.GetTarget().GetPos();
                    delta.y = 0;

                    // The approach distance is a_a in hundredths plus the target's radius minus
                    // the reserve. For example, a_a 300 and radius 0.5 give 3 + 0.5 - 0.2 = 3.3.
                    DmCloseTo to_close = new DmCloseTo(m_self.GetID(), m_self.GetTarget().GetID(),
                        (m_raw_data.a_a * 0.01f + m_self.GetTarget().GetCore().GetRadius() - mc_close_guide_dis), (int)m_skill_info.id);

                    // When a socket is needed but OnlineMgr cannot sync, the click is dropped with
                    // no local fallback.
                    if (Single<FightState>.Instance.NeedSocket())
                    {
                        if (OnlineMgr.GetSingle().CanSync())
                        {
                            OnlineMgr.GetSingle().SendSyncInfo(to_close.GetMsg(), to_close);
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        m_driver.SendMsg(to_close);
                    }

                    break;
                case SkillActionType.NO_MOVE_TAKE:
                case SkillActionType.NO_MOVE_NO_TAKE:

                    UseSkill();

                    break;
                default:
                    break;
            }
        }
        else
        {
            // With no target found, only the two TAKE variants still try to cast. UseSkill then
            // reports the missing target unless the skill buffs self.
            switch (atype)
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
    /// Returns true when the click must stop. Only the first failing check shows its popup. The
    /// resource check via CanUseSkill fails silently.
    /// </summary>
    bool BaseFilter()
    {
        //生死检查
        if (m_self.Gcs().GetHp() <= 0)
        {
            Utility.ShowPopView(2);
            return true;
        }
        //cd检查
        if(m_core_skill.GetCD() > 0)
        {
            Utility.ShowPopView(13);
            return true;
        }
        //资源是否匹配
        if(!m_self.GetCore().CanUseSkill(m_raw_data))
        {
            return true;
        }
        if(!m_core_skill.ResOk())
		{
			Utility.ShowPopView(StaticDataMgr.GetStr("NengLiangLimit"));
			return true;
		}
        return false;
    }

    /// <summary>
    /// A self-buff, where t_t is 1 and t_a[0] is 0, needs no target and sends target id -1.
    /// </summary>
    void UseSkill()
    {
        bool is_self_bufff = false;
        if(m_raw_data.t_t == 1 && m_raw_data.t_a[0] == 0)
        {
            is_self_bufff = true;
        }

        int target_id = -1;
        if(!is_self_bufff)
        {
            //目标检查
            if(m_self.GetTarget() == null)
            {
                // The message tells apart having no target at all from having a current target
                // that did not end up focused.
                if (Single<FightState>.Instance.CurrentTarget == null)
                {
                    Single<GameCore.UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("SkillNeedTarget"), -1f);
                }
                else
                {
                    Single<GameCore.UIHandler>.Instance.ShowPopView(StaticDataMgr.GetStr("JuliLimit"), -1f);
                }

                return;
            }

            //队友类型检查
            if(R3SkillDef.TargetFilter(m_raw_data, m_self.GetCore(), m_self.GetTarget().GetCore(), false))
            {
                return;
            }

            target_id = m_self.GetTarget().GetID();
        }

		int mp_mul = 0;
		int mp_slot = 0;
		// Mana is spent only when c_r is positive and current mp reaches c_m. Otherwise mp_mul and
		// mp_slot stay 0.
		if(m_raw_data.c_r > 0
		   && m_self.GetCore().GetMp() >= m_raw_data.c_m)
		{
			if(m_raw_data.b_c_a == 1)//消耗全部
			{
				// With the consume-all flag, mp above 10 is rounded down to a multiple of 10: 47
				// becomes 40, while 7 and 10 stay as they are.
				mp_mul = m_self.GetCore().GetMp();
				if(mp_mul > 10)
				{
					int adjust = mp_mul % 10;
					mp_mul -= adjust;
				}
			}
			else
			{
				// Otherwise the spend is capped by c_ma. For example, mp 50 with c_ma 30 spends
				// 30.
				mp_mul = Mathf.Min(m_self.GetCore().GetMp(),m_raw_data.c_ma);
			}
			mp_slot = m_self.GetCore().GetSlot(mp_mul);
		}
		// The debounce runs after the target checks, so a rejected click does not consume the
		// interval. The timestamp is advanced only on a pass.
		if (Time.time - Single<FightState>.Instance.m_ctime > mc_use_dev_limit)
		{
			Single<FightState>.Instance.m_ctime = Time.time;
		}
		else
		{
			Debug.LogWarning("quick mul skill take!");
			return;
		}

        DmUseSkill dm = new DmUseSkill(m_self.GetID(), (int)m_skill_info.id, mp_slot,mp_mul, target_id, m_self.GetPos(), m_self.GetGo().transform.forward, m_client_engine);
        
        // The same routing as the approach message: online sync when required and possible,
        // otherwise dropped; offline fights go through the InputDriver.
        if(Single<FightState>.Instance.NeedSocket())
        {
            if (OnlineMgr.GetSingle().CanSync())
            {
                OnlineMgr.GetSingle().SendSyncInfo(dm.GetMsg(), dm);
            }
            else
            {
                return;
            }
        }
        else
        {
            m_driver.SendMsg(dm);
        }
    }

    public int GetID()
    {
        return (int)m_skill_info.id;
    }

    public void SetShow(bool _show)
    {
        m_show = _show;
        RefreshShow();
    }
	/// <summary>
	/// Shares RefreshShow with SetShow. Either flag can hide the button, and both must allow it for
	/// it to show.
	/// </summary>
	public void SetClose(bool _close)
	{
        m_close = _close;
	    RefreshShow();
	}

    private void RefreshShow()
    {
		// Covers SetShow or SetClose being called before SetInfo has chosen a front widget.
		// m_front is preferred, then m_s_front.
		if (m_front_w == null)
		{
			if (m_front != null)
			{
				m_front_w = m_front;
			}
			else
			{
				m_front_w = m_s_front;
			}
		}

        m_real_show = m_show && !m_close;
        m_cd_numer.enabled = m_real_show;
        m_front_w.enabled = m_real_show;
        m_back.enabled = m_real_show;
		if (m_s_front1 != null)
		{
			m_s_front1.enabled = m_real_show;
		}
		m_cd_numer.gameObject.SetActive(m_real_show);
		if (m_sub_back != null)
		{
			m_sub_back.enabled = m_real_show;
		}
        if(m_fx != null)
        {
            m_fx.SetActive(m_real_show);			
        }

		// Only the root of the current mode is toggled, so the other mode's root keeps the state
		// SetInfo or SetLimit gave it.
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
