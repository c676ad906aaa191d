/*
 * Runs the hero's skill button bar. SetInfo must run first: it assigns the hero, fills six
 * SkillUnit slots plus the HUFU unit from the hero's skill list, opens or closes them, and sets up
 * the range ring from the first skill. LogicUpdate turns touches and number keys into clicks, with
 * slot 0 as the throttled normal attack, and fires a skill scheduled by DelayTryUseSkill. Update
 * keeps the ring under the hero and shrinks it back to the normal-attack radius when m_redis_tick
 * runs out.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections.Generic;

public class SkillBar : MonoBase
{
   
    /// <summary>
    /// Seconds until the next normal attack may fire; starting at 1 makes the first attack wait
    /// about a second of live updates.
    /// </summary>
    public ObscuredFloat m_normal_attack_tick = 1;
    public const float m_normal_attack_time = 0.2f;
    public Vector3 m_begin_pos;
    public ObscuredFloat m_div_lenght;
    InputDriver m_driver;
    ClientSprite m_self;
    ObscuredInt m_try_id;
    public GameObject[] TransList;

    public UIAnimController m_normal_attack_ani;
    public UISprite m_normal_light;

    Rect m_attack_rect;

    /// <summary>
    /// Seconds until TryUseSkill(m_try_id) fires; negative means nothing pending.
    /// </summary>
    ObscuredFloat m_try_use_skill_dtime = -1;
    public SkillUnit m_shipin_unit;

    SkillAreaRound m_base_round;
    ObscuredFloat m_base_radius;

    /// <summary>
    /// Seconds until the ring returns to m_base_radius; -1 means no restore pending.
    /// </summary>
    ObscuredFloat m_redis_tick = -1;

    public GameObject mNormalAttackGo;
    public UISprite m_attack_sprite;

    List<SkillUnit> m_skill_list = new List<SkillUnit>();
	public GodSkillUnit m_god;

    Vector3 m_pos_offset = new Vector3(0, -0.1f, 0);

    public Transform root;


    void Start()
    {
        // Normal-attack touch area, a 90-unit square scaled by the UI adjust factor and measured
        // from the top-left, since touch y is flipped before the test. With factor 1 on 1920x1080
        // it spans x 1730 to 1820 and y 900 to 990.
        m_attack_rect = new Rect();
        m_attack_rect.width = 90 * UIdef.GetAdjustOffset();
        m_attack_rect.height = 90 * UIdef.GetAdjustOffset();
        m_attack_rect.x = Screen.width - 190 * UIdef.GetAdjustOffset();
        m_attack_rect.y = Screen.height - 180 * UIdef.GetAdjustOffset();
    }

    /// <summary>
    /// Linear scan for the slot's unlock level for this hero type, defaulting to 1 when no row
    /// matches.
    /// </summary>
    int GetSkillLimitLevel(int _zhiye, int _slot)
    {
        for (int i = 0; i < StaticDatar.GetSingle().m_NSkillPos_list.Count; ++i)
        {
            JDNSkillPos sp = StaticDatar.GetSingle().m_NSkillPos_list[i];
            if (sp.zhiye == _zhiye && sp.pos == _slot)
            {
                return sp.ulv;
            }
        }

        return 1;
    }

    public void SetInfo(ClientEngine _client, ClientSprite _hero, InputDriver _driver, R3HeroInfo _hero_info)
    {
        m_self = _hero;
        m_driver = _driver;

        // Units are created only for missing slots, so repeated calls reuse the existing ones.
        for (int i = 0; i < 6; i++)
        {
            if (m_skill_list.Count <= i)
            {
                GameObject go = ResMgr.GetSingle().GetUnit("SkillUnit");
                go.transform.parent = TransList[i].transform;
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.localPosition = Vector3.zero;
                SkillUnit su = go.GetComponent<SkillUnit>();
                su.SetLimit(GetSkillLimitLevel(_hero.GetRawInfo().jd.id, i));
                m_skill_list.Add(su);
                su.SetClose(false);
            }
        }
        // Covers every unit, including the HUFU unit if an earlier call appended it, which then
        // gets slot index 6's limit.
        for (int i=0; i<m_skill_list.Count; i++)
        {
            m_skill_list[i].SetLimit(GetSkillLimitLevel(_hero.GetRawInfo().jd.id, i));
            m_skill_list[i].SetClose(false);
        }

        List<R3FightSkillInfo> skill_list = _hero_info.skill_list;

        if (skill_list.Count > 0)
        {
            for (int i = 0; i < skill_list.Count; ++i)
            {
                R3FightSkillInfo fi = skill_list[i];
                // Skills whose t_t is 0 get no button; a COMMON1 skill goes to the slot with its
                // own list index.
                JDNSkillSub sub = StaticDatar.GetSingle().m_NSkill_dic[fi.id].Coll[fi.fw];
                if (sub.t_t == 0)
                {
                    continue;
                }

                if (fi.ctype == R3FightSkillClassType.COMMON1)
                {
                    m_skill_list[i].gameObject.SetActive(true);
                    m_skill_list[i].SetInfo(_client, _hero, m_driver, fi, sub, i);
                }
                else if (fi.ctype == R3FightSkillClassType.HUFU)
                {
                    m_shipin_unit.SetInfo(_client, _hero, m_driver, fi, sub, 6);
                    m_shipin_unit.gameObject.SetActive(true);
                    if (!m_skill_list.Contains(m_shipin_unit))
                    {
                        m_skill_list.Add(m_shipin_unit);
                    }
                }
            }
        }

        // After the first unit whose mode is the enum's default value, every later unit within the
        // skill count is closed; slots beyond the skill count are always closed.
        bool b_uncd = false;
        for (int i = 0; i < m_skill_list.Count; ++i)
        {
            if (i < skill_list.Count)
            {
                if (b_uncd)
                {
                    m_skill_list[i].SetClose(true);
                }
                else
                {
                    m_skill_list[i].SetClose(false);
                }

                if (m_skill_list[i].GetMode() == default(SkillUnit.Mode))
                {
                    b_uncd = true;
                }
            }
            else
            {
                m_skill_list[i].SetClose(true);
            }
        }

        m_shipin_unit.SetClose(false);


        // Requires at least one skill: the first is the normal attack, and its a_a range sets the
        // ring radius, e.g. 350 gives 3.5.
        JDNSkillSub a = StaticDatar.GetSingle().m_NSkill_dic[(int)skill_list[0].id].Coll[(int)_hero_info.skill_list[0].fw];

        m_base_round = SkillHelpMo.GetSingle().base_rounder;
        m_base_radius = a.a_a * 0.01f;
        m_base_round.SetInfo(a.a_a * 0.01f, -1);
        m_base_round.gameObject.SetActive(false);
        m_base_round.transform.position = m_self.GetPos();

        // Slot 0 stays closed because the normal attack is fired through NormalAttackB rather than
        // its slot button.
        m_skill_list[0].SetClose(true);

        
        m_attack_sprite.spriteName = "attack0" + m_self.GetRawInfo().jd.id;


        if (_hero_info.god_list != null && _hero_info.god_list.Count > 0)
        {
            m_god.gameObject.SetActive(true);
            m_god.SetInfo(_client, m_self, m_driver);
        }
        else
        {
            m_god.gameObject.SetActive(false);
        }

        // Blocked input pushes the bar far off screen instead of deactivating it.
        if (GameCore.InputProxy.BlockInput)
        {
            root.localPosition = Vector3.down * 10000;
        }
        else
        {
            root.localPosition = Vector3.down * 7;
        }

    }

    public void Release()
    {
        if (m_base_round != null)
        {
            m_base_round.gameObject.SetActive(false);
        }

        for (int i = 0; i < m_skill_list.Count; ++i)
        {
            m_skill_list[i].Release();
        }
    }

    public void OnGUI()
    {
        
    }

    void Update()
    {
        if (m_redis_tick > 0)
        {
            m_redis_tick -= Time.deltaTime;
            if (m_redis_tick <= 0)
            {
                m_redis_tick = -1;
                // Restores the base radius, passing m_normal_attack_time where the widening calls
                // pass -1.
                m_base_round.SetInfo(m_base_radius, m_normal_attack_time);
            }
        }

        m_base_round.transform.position = m_self.GetPos() + m_pos_offset;
    }

    public bool LogicUpdate(float _ldtime)
    {
        // Dead hero: no input is handled and the pending skill timer does not advance.
        if (m_self.GetCore().GetHp() <= 0)
        {
            return false;
        }

        if (m_normal_attack_tick > 0)
        {
            // The cooldown counts down with frame time, while the pending-skill timer below uses
            // _ldtime.
            m_normal_attack_tick -= Time.deltaTime;
        }

        bool b_normal_attack = NormalAttackPressed();

        if (m_normal_light != null)
        {
            m_normal_light.enabled = b_normal_attack;
        }

        // A held normal attack returns early, so skill keys and the pending skill wait for a later
        // update.
        if (b_normal_attack)
        {
            NormalAttackB();

            return b_normal_attack;
        }
        else if (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKeyDown(KeyCode.Space))
        {
            if (m_skill_list.Count > 0)
            {
                NormalAttackB();
                return b_normal_attack;
            }
        }

        if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
        {
            if (m_skill_list.Count > 1)
            {
                m_skill_list[1].Click();
            }
        }

        if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
        {
            if (m_skill_list.Count > 2)
            {
                m_skill_list[2].Click();
            }
        }

        if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
        {
            if (m_skill_list.Count > 3)
            {
                m_skill_list[3].Click();
            }
        }

        if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
        {
            if (m_skill_list.Count > 4)
            {
                m_skill_list[4].Click();
            }
        }

        if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
        {
            if (m_skill_list.Count > 5)
            {
                m_skill_list[5].Click();
            }
        }

        if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
        {
            if (m_shipin_unit.gameObject.activeSelf)
            {
                m_shipin_unit.Click();
            }
        }

        if (Input.GetKeyDown(KeyCode.Keypad9) || Input.GetKeyDown(KeyCode.Alpha9))
        {
            if (m_god.gameObject.activeSelf)
            {
                m_god.Click();
            }
        }

        // Fires once when the timer crosses below zero.
        if (m_try_use_skill_dtime >= 0)
        {
            m_try_use_skill_dtime -= _ldtime;

            if (m_try_use_skill_dtime < 0)
            {
                TryUseSkill(m_try_id);
            }
        }

        return b_normal_attack;
    }

    void ResetPos()
    {
    }

    /// <summary>
    /// Reacts only to the local hero. Each NORMAL-mode unit with this id widens the ring to its
    /// range and sets the restore timer from hy in milliseconds, e.g. 800 gives 0.8 seconds.
    /// </summary>
    public void UseSkill(int _hid, int _id)
    {
        if (m_self.GetID() == _hid)
        {
            for (int i = 0; i < m_skill_list.Count; ++i)
            {
                if (m_skill_list[i].GetMode() == SkillUnit.Mode.NORMAL && m_skill_list[i].GetID() == _id)
                {
                    JDNSkillSub a = m_skill_list[i].GetSkillInfo();
                    m_base_round.SetInfo(a.a_a * 0.01f, -1);

                    m_redis_tick = a.hy * 0.001f;
                }
            }

        }
    }

    /// <summary>
    /// Cancels the pending skill and shrinks the ring at once instead of waiting for m_redis_tick.
    /// </summary>
    public void ClearTryUseSkill()
    {
        m_try_id = -1;
        m_try_use_skill_dtime = -1;

        m_redis_tick = -1;
        m_base_round.SetInfo(m_base_radius, m_normal_attack_time);

		Debug.Log("Clear Try!");
    }

    public void DelayTryUseSkill(int _id, float _dtime)
    {
        m_try_id = _id;
        // Adds the normal-attack cooldown, so _dtime 0.5 schedules the skill 0.7 seconds later,
        // and the ring stays widened for that 0.7 plus the skill's hy time.
        m_try_use_skill_dtime = _dtime + m_normal_attack_time;
        
        for (int i = 0; i < m_skill_list.Count; ++i)
        {
            // Matches the first unit with the id regardless of mode, unlike TryUseSkill.
            if (m_skill_list[i].GetID() == _id)
            {
                JDNSkillSub a = m_skill_list[i].GetSkillInfo();
                m_base_round.SetInfo(a.a_a * 0.01f, -1);

                m_redis_tick = a.hy * 0.001f + m_try_use_skill_dtime;

                break;
            }
        }

    }

    public void RefreshSkill(int _skill_id)
    {
        for (int i = 0; i < m_skill_list.Count; ++i)
        {
            if (m_skill_list[i].GetID() == _skill_id)
            {

                break;
            }
        }
    }

    public void TryUseGod()
    {
        m_god.Click();
    }

    public void TryUseSkill(int _id)
    {
        for (int i = 0; i < m_skill_list.Count; ++i)
        {
            // Only the first NORMAL-mode unit with the id is clicked.
            if (m_skill_list[i].GetMode() == SkillUnit.Mode.NORMAL && m_skill_list[i].GetID() == _id)
            {
                m_try_use_skill_dtime = -1;
                m_skill_list[i].Click();
                
                break;
            }
        }
    }

    // button事件
    public void NormalAttackB()
    {
        // Allows one attack per 0.2 seconds while held; the cooldown restarts even when the hero
        // turns out to be dead below.
        if (m_normal_attack_tick <= 0)
        {
            m_normal_attack_tick = m_normal_attack_time;
        }
        else
        {
            return;
        }

        if (m_self.GetCore().GetHp() <= 0)
        {
            return;
        }

        m_skill_list[0].Click();
    }

    private bool NormalAttackPressed()
    {
        if (m_self.GetCore().GetHp() <= 0)
        {
            return false;
        }

        if (GameCore.InputProxy.Touch(0))
        {
            Vector3 pos = GameCore.InputProxy.TouchPosition(0);
            // Flips y to a top-left origin to match m_attack_rect; only the first two touches are
            // checked.
            pos.y = Screen.height - pos.y;
            if (m_attack_rect.Contains(pos))
            {
                return true;
            }
        }

        if (GameCore.InputProxy.Touch(1))
        {
            Vector3 pos = GameCore.InputProxy.TouchPosition(1);
            pos.y = Screen.height - pos.y;
            if (m_attack_rect.Contains(pos))
            {
                return true;
            }
        }

        if (Input.GetKey(KeyCode.Alpha0) || Input.GetKey(KeyCode.Keypad0) || Input.GetKey(KeyCode.Space))
        {
            return true;
        }

        return false;
    }

    public void OnEnable()
    {
    }

    /// <summary>
    /// Besides the slots, also shows or hides the god unit, the HUFU unit and the normal-attack
    /// button.
    /// </summary>
    public void ShowUI(bool _show)
    {
        for (int i = 0; i < m_skill_list.Count; ++i)
        {
            m_skill_list[i].SetShow(_show);
        }
        m_god.SetShow(_show);
        m_shipin_unit.SetShow(_show);
        mNormalAttackGo.SetActive(_show);
    }

}
