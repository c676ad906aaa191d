/*
 * The fight screen. SetInfo must run first, once the hero exists: it wires the skill bar, hides
 * the boss bar, fills the camp UI, starts the timer and applies auto fight, then calls the begin
 * callback. After that the fight calls LogicUpdate each tick and sends boss, buff, red-screen and
 * camp-score events, which the page passes to child widgets. The auto-fight flag lives in the
 * FightState singleton, and ShowAuto copies it onto the auto line after each change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameCore;

/// <summary>
/// 战斗界面：技能栏、摇杆、计时板、BOSS血条、红屏提示和阵营战积分。
/// </summary>
public class FightPage : View
{
    public GameObject m_root;
    public SkillBar m_skill_bar;
    public Mover m_mover;
    public FightTimeBoard m_time_board;
    public BossHeader m_boss_header;
    public FightRedScreen m_red_screen;
    public FightZcUI m_zc_ui;
    public GameObject m_valkyrja_effect;
    public AutoLine m_auto_line;

    public void SetInfo(ClientEngine _client, ClientSprite _hero, List<ClientSprite> _list, InputDriver _driver, Action _begin, DateTime _btime)
    {
        // 技能栏在战斗开始时才有主角
        m_skill_bar.gameObject.SetActive(true);
        m_skill_bar.SetInfo(_client, _hero, _driver, _hero.GetRawInfo());
        if (m_boss_header != null)
            m_boss_header.gameObject.SetActive(false);
        if (m_zc_ui != null)
            m_zc_ui.SetInfo(_list);
        if (m_time_board != null)
        {
            // 限时的模式倒计时，不限时的正计时；剧情关卡按用时显示星级
            m_time_board.SetInfo(Single<FightState>.Instance.LimitTime < 0, Single<FightState>.Instance.currentFightType == FightType.STORY);
            m_time_board.Begin();
        }
        // 想要自动战斗的(开发设置的跑图)开场即自动，如同自动按钮
        if (Single<FightState>.Instance.IsWantAutoFight)
            Single<FightState>.Instance.IsAutoFight = true;
        // ShowAuto runs even with auto off, so the auto line matches FightState's current flag,
        // whatever set it.
        ShowAuto();
        // The begin callback runs last, after every widget is set up.
        if (_begin != null)
            _begin();
    }

    public bool LogicUpdate(float _dtime)
    {
        // The skill bar's result is passed up unchanged.
        return m_skill_bar.LogicUpdate(_dtime);
    }

    public SkillBar GetSkillBar()
    {
        return m_skill_bar;
    }

    public void Pause(bool _stop_input, bool _stop_ani)
    {
        // Free below lifts the pause with the same "FightPage" key, so the two names must stay
        // equal.
        God.GetSingle().Pause("FightPage", _stop_input, _stop_ani, false);
    }

    public void Free()
    {
        God.GetSingle().Free("FightPage");
    }

    /// 新手引导打开自动战斗
    public void GuideAuto()
    {
        Single<FightState>.Instance.IsAutoFight = true;
        ShowAuto();
    }

    /// 自动战斗按钮：开关自动战斗，玩家重新交出操作
    public void OnAuto()
    {
        Single<FightState>.Instance.IsAutoFight = !Single<FightState>.Instance.IsAutoFight;
        // Toggling either way takes control away from the player; turning auto off does not hand
        // it back here.
        Single<FightState>.Instance.IsPlayerControl = false;
        ShowAuto();
    }

    void ShowAuto()
    {
        m_auto_line.gameObject.SetActive(Single<FightState>.Instance.IsAutoFight);
        m_auto_line.SetInfo();
    }

    public void ShowRoot(bool _show)
    {
        if (m_root != null)
            m_root.SetActive(_show);
    }

    public void ShowUI(bool _show)
    {
        // Only the skill bar is toggled here, while ShowRoot hides the whole root.
        m_skill_bar.ShowUI(_show);
    }

    public void InitBossHp(string _name, int _level, int _hp, int _max_hp, int _line_num)
    {
        // This shows the bar that SetInfo hid, so the boss bar appears only once this is called.
        m_boss_header.gameObject.SetActive(true);
        m_boss_header.Init(_name, _level, _hp, _max_hp, _line_num);
    }

    public void CheckBossDead(string _name)
    {
        // The name check keeps another sprite's death from closing the bar, and a hidden bar is
        // left alone.
        if (m_boss_header.gameObject.activeSelf && m_boss_header.GetBossName() == _name)
            m_boss_header.Dead();
    }

    public void PushBuffer(ClientSprite _sprite, IBuffer _buffer)
    {
        // Only buffs on boss sprites reach the boss header; buffs on other sprites and on a null
        // sprite are ignored.
        if (_sprite != null && _sprite.GetRawInfo().m_type == SpriteType.BOSS)
            m_boss_header.PushBuffer(_buffer);
    }

    public void RemoveBuffer(ClientSprite _sprite, IBuffer _buffer)
    {
        if (_sprite != null && _sprite.GetRawInfo().m_type == SpriteType.BOSS)
            m_boss_header.RemoveBuffer(_buffer);
    }

    public void ShowRedScreen(int _time)
    {
        m_red_screen.Show(_time);
    }

    public void CloseRedScreen()
    {
        m_red_screen.Close();
    }

    public void ShowValkyrjaEffect()
    {
        if (m_valkyrja_effect != null)
            m_valkyrja_effect.SetActive(true);
    }

    public void UpdateRes(int _left, int _right, int _state, int _go_state, int _pross)
    {
        // In modes whose page has no camp UI, camp scores are dropped without effect.
        if (m_zc_ui != null)
            m_zc_ui.UpdateRes(_left, _right, _state, _go_state, _pross);
    }
}
