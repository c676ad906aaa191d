/*
 * Defines a driver contract and a message contract, and implements a player input driver that
 * queues drive messages for a consumer to pull. InputDriver.Begin must run first: it stores the
 * hero, engine and mover, and registers screen areas where touches are ignored. Input stays off
 * until FightPage calls RealBegin back. Each Update then passes through several gates (network
 * block timer, not begun, paused, dead hero, touch on a blocked area, inactive mover) before it
 * selects a target and forwards input to the mover. FetchDrive merges staged messages into the
 * main list and returns it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public abstract class IDrive
{
    public abstract void Update(float _dtime);
    public abstract void SendMsg(IDriveMsg _msg);
    public abstract void Clear();
}

/// <summary>
/// A command handed to a driver; DoLogic turns it into actions, and CanReback is true only once
/// BoundCoreEngine has stored a non-null core.
/// </summary>
public abstract class IDriveMsg
{
    protected CoreEngine m_core_engine;
    protected DriveMsgType m_type;

    /// <summary>
    /// Wraps one action in a new one-element list, for DoLogic results that hold a single action.
    /// </summary>
    public static List<IAction> _MakeSingleAction(IAction _ac)
    {
        return new List<IAction> { _ac };
    }

    public void BoundCoreEngine(CoreEngine _core)
    {
        m_core_engine = _core;
    }
    public virtual string GetMsg()
    {
        return string.Empty;
    }

    public abstract List<IAction> DoLogic();

    /// <summary>
    /// Returns null unless a subclass overrides it.
    /// </summary>
    public virtual List<IAction> Reback(float _time)
    {
        return null;
    }

    public bool CanReback()
    {
        return m_core_engine != null;
    }
    public virtual bool MasterDo()
    {
        return false;
    }
    public virtual bool MustRecSend()
    {
        return false;
    }
}

public class InputDriver : IDrive
{
    const float mc_guide_attack_dis = 3;
    ObscuredBool m_pause = false;
    ObscuredBool m_begin = false;

    ClientSprite m_current;
    List<IDriveMsg> m_drive_msg_list = new List<IDriveMsg>();
    List<IDriveMsg> m_ready_msg_list = new List<IDriveMsg>();
    List<Rect> m_ui_filter_list = new List<Rect>();
    ClientSprite m_attack_target;
    List<ClientSprite> m_sprite_list;
    FightPage m_fight_page;
    Mover m_mover;
    ClientEngine m_engine;
    /// <summary>
    /// Seconds left during which Update skips all input; any value at or below zero lets input
    /// through.
    /// </summary>
    ObscuredFloat m_net_fobird_tick = -1;
    /// <summary>
    /// Looks up the scene's FightPage once here, so one must already exist when the driver is
    /// built, because Begin calls it.
    /// </summary>
    public InputDriver(List<ClientSprite> _sprite_list)
    {
        m_sprite_list = _sprite_list;
        m_fight_page = GameObject.FindObjectOfType<FightPage>();
        m_begin = false;
    }

    /// <summary>
    /// Sets the hero, engine and mover that Update dereferences, so it must run before Update. Each
    /// call appends two more blocked rects, at the bottom-right and top-right screen corners, sized
    /// by the UI adjust offset.
    /// </summary>
    public void Begin(ClientEngine _client, ClientSprite _hero,DateTime _btime,Mover _mover)
    {
        m_engine = _client;
        m_begin = false;
        m_current = _hero;
        m_mover = _mover;
        m_mover.Begin(m_current);
        if (Single<FightState>.Instance.NeedSocket())
        {
            OnlineMgr.GetSingle().BoundInputDriver(this);
        }
        m_fight_page.SetInfo(_client, _hero, m_sprite_list, this, RealBegin, _btime);
        Rect _info_rect = new Rect();//状态
        _info_rect.width  = 300 * UIdef.GetAdjustOffset();
        _info_rect.height = 300 * UIdef.GetAdjustOffset();
        _info_rect.x = Screen.width - _info_rect.width;
        _info_rect.y = Screen.height - _info_rect.height;
        m_ui_filter_list.Add(_info_rect);


        Rect _set_rect = new Rect();//菜单
        _set_rect.width = 100 * UIdef.GetAdjustOffset();
        _set_rect.height = 100 * UIdef.GetAdjustOffset();
        _set_rect.x = Screen.width - _set_rect.width;
        _set_rect.y = 0;
        m_ui_filter_list.Add(_set_rect);
    }

    public void SwitchPause(bool _pause)
    {
        m_pause = _pause;
        // The mover gets the pending message list through UiMoveFinish before RefreshShow hides
        // its UI.
        if (m_pause)
        {
            m_mover.UiMoveFinish(m_drive_msg_list);
        }
        RefreshShow();
    }

    /// <summary>
    /// Handed to FightPage.SetInfo as a callback, and it is the only place that sets m_begin to
    /// true.
    /// </summary>
    void RealBegin()
    {
        m_begin = true;
        RefreshShow();
    }

    /// <summary>
    /// The mover UI is visible only while the driver has begun and is not paused.
    /// </summary>
    void RefreshShow()
    {
        if (m_begin && !m_pause)
        {
            m_mover.ShowUI(true);
        }
        else
        {
            m_mover.ShowUI(false);
        }
    }

    /// <summary>
    /// Only the main list is emptied; messages staged through SendMsgReady survive.
    /// </summary>
    public override void Clear()
    {
        m_drive_msg_list.Clear();
    }

    public override void SendMsg(IDriveMsg _msg)
    {
        m_drive_msg_list.Add(_msg);
    }

    public void SendMsgReady(IDriveMsg _msg)
    {
        m_ready_msg_list.Add(_msg);
    }

    public override void Update(float _dtime)
    {
        // The countdown consumes a whole frame. With 0.5 and frames of 0.2, it goes 0.5, 0.3, 0.1,
        // then -0.1, so three frames are skipped and the fourth proceeds.
        if (m_net_fobird_tick > 0)
        {
            m_net_fobird_tick -= _dtime;
            return;
        }
        if (!m_begin)
        {
            return;
        }
        if (m_pause)
        {
             return;
        }
        if (m_current.GetCore().GetHp() <= 0)
        {
            return;
        }
        if (UiFilter())
        {
            return;
        }
        if (!m_mover.gameObject.activeSelf)
        {
            return;
        }
        TargetSelectUpdate();
        // Target selection runs before movement, and the mover receives FightPage.LogicUpdate's
        // result together with the live message list.
        m_mover.InputUpdate(m_fight_page.LogicUpdate(_dtime), m_drive_msg_list);
    }

    void TargetSelectUpdate()
    {
        // Touch 1 takes priority, and touch 0 is tried only when touch 1 is not down.
        if (GameCore.InputProxy.TouchDown(1))
        {
            Vector3 p = GameCore.InputProxy.TouchPosition(1);
            TargetSelect(p);
        }
        else if (GameCore.InputProxy.TouchDown(0))
        {
            Vector3 p = GameCore.InputProxy.TouchPosition(0);
            TargetSelect(p);
        }
    }

    /// <summary>
    /// A hit counts only if its collider sits on the exact object a sprite's GetGo returns, and
    /// that sprite is a living boss, enemy or monster. The first match becomes the current target
    /// and the engine focuses on it.
    /// </summary>
    void TargetSelect(Vector3 _mpos)
    {
        Ray _ray = MainCamera.GetSingle().mCamera.ScreenPointToRay(_mpos);
        RaycastHit _hit = new RaycastHit();
        if (Physics.Raycast(_ray, out _hit))
        {
            for (int i = 0; i < m_sprite_list.Count; ++i)
            {
                if (m_sprite_list[i].GetGo() == _hit.collider.gameObject)
                {
                    if (m_sprite_list[i].GetRawInfo().m_type == SpriteType.BOSS
                        || m_sprite_list[i].GetRawInfo().m_type == SpriteType.ENEMY
                        || m_sprite_list[i].GetRawInfo().m_type == SpriteType.MONSTER
                        )
                    {
                        if (m_sprite_list[i].GetCore().GetHp() > 0)
                        {
                            Single<FightState>.Instance.CurrentTarget = m_sprite_list[i];
                            m_engine.Focus(Single<FightState>.Instance.CurrentTarget);
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Staged messages are appended in order after existing ones. The live list itself is returned,
    /// so a later Clear empties what the caller holds.
    /// </summary>
    public List<IDriveMsg> FetchDrive()
    {
        if (m_ready_msg_list.Count > 0)
        {
            for (int i = 0; i < m_ready_msg_list.Count; ++i)
            {
                m_drive_msg_list.Add(m_ready_msg_list[i]);
            }
            m_ready_msg_list.Clear();
        }
        return m_drive_msg_list;
    }
    
    public void OnGUI()
    {
    }

    bool UiFilter()
    {
        if (GameCore.InputProxy.TouchDown(0))
        {
            Vector3 _p = Input.mousePosition;
            // Flips y to a top-left origin to match the rects. On a 1920x1080 screen with offset
            // 1, a touch at (1700, 100) becomes (1700, 980), inside the (1620, 780, 300, 300)
            // status rect, so it is blocked.
            _p.y = Screen.height - _p.y;
            for (int i = 0; i < m_ui_filter_list.Count; ++i)
            {
                Rect _rt = m_ui_filter_list[i];
                if ( _rt.Contains(_p))
                {
                    return true;
                }
            }
        }
        return false;
    }
    public void SetNetFobirdTick(float _t)
    {
        m_net_fobird_tick = _t;
    }
}
