/*
 * Holds the unit overlay UI. Reg takes HpLine or AdHpLine bars and LeidaArrow arrows from ResMgr,
 * parents them under this transform and keeps them in two lists. The per-unit update methods
 * forward each change to every bar whose owner id matches the sprite. Init must run before Release
 * and the damage-number calls, since it creates the FlyNumMgr. BoundSelf must run before any Reg
 * path that compares teams or attackers with m_self. Release frees all bars and arrows, empties
 * both lists and releases the number manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpritePage : MonoBehaviour
{
    /// <summary>
    /// The local player's sprite. Team-based bar flags and the filtering of floating numbers are
    /// both decided against it.
    /// </summary>
    ClientSprite m_self = null;

    FlyNumMgr m_flynum_mgr = null;

    List<HpLine> m_line_list = new List<HpLine>();

    List<LeidaArrow> m_leida_list = new List<LeidaArrow>();

    public GuideArrow guid_arrow;

    void Start()
    {

    }

    public void Init()
    {
        m_flynum_mgr = new FlyNumMgr(transform);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void UnReg(int _id)
    {

    }

    public void Reg(ClientProp _prop)
    {

    }

    public void Reg(ClientSprite _sprite,bool _edit = false)
    {
        HpLine hpline = null;
        // Edit mode skips all fight-type rules, so every sprite, bosses included, gets a plain
        // HpLine.
        if (_edit)
        {
            hpline = ResMgr.GetSingle().GetUnit("HpLine").GetComponent<HpLine>();
            hpline.SetInfo(_sprite, !_sprite.GetTeam(),true);           
        }
        else
        {
            // Outside edit mode, bosses never get a bar here; below they get only a radar arrow.
            if (_sprite.GetRawInfo().m_type != SpriteType.BOSS)
            {
                switch (Single<FightState>.Instance.currentFightType)
                {
                    // In these fight types only MONSTER sprites get a bar, always with flags
                    // (true, false).
                    case FightType.STORY:
                    case FightType.OFFLINE_PVP:                    
                    case FightType.ARENA:
                    case FightType.ARENA_ROBOT:
                    case FightType.JUEDOU:
                    case FightType.TREASURE_CAVE:
                    case FightType.WORLD_TREE:
                    case FightType.AMBIT:
                    case FightType.CLUB_POINT:                   
                    case FightType.TALENT:
                        if (_sprite.GetRawInfo().m_type == SpriteType.MONSTER)
                        {
                            hpline = ResMgr.GetSingle().GetUnit("HpLine").GetComponent<HpLine>();
                            hpline.SetInfo(_sprite, true, false);
                        }
                        break;
                    // In these fight types heroes get no bar, monsters get an HpLine and other
                    // non-hero types get an AdHpLine. The second flag is true for another team and
                    // the third is true for the local team, so an enemy monster gets (true,
                    // false).
                    case FightType.UNDER:
                    case FightType.WORLDBOSS:
                    case FightType.CLUB_TASK:
                    case FightType.CLUB_FUBEN:
                    case FightType.FIRSTBATTLE:
                        if (_sprite.GetRawInfo().m_type != SpriteType.HERO)
                        {
                            if (_sprite.GetRawInfo().m_type != SpriteType.MONSTER)
                            {
                                hpline = ResMgr.GetSingle().GetUnit("AdHpLine").GetComponent<HpLine>();
                            }
                            else
                            {
                                hpline = ResMgr.GetSingle().GetUnit("HpLine").GetComponent<HpLine>();
                            }
                            hpline.SetInfo(_sprite, (_sprite.GetTeam() == m_self.GetTeam() ? false : true), (_sprite.GetTeam() == m_self.GetTeam() ? true : false));
                        }
                        break;
                    // In these fight types every non-boss sprite, heroes included, gets an
                    // AdHpLine whose third flag is always true.
                    case FightType.ARENA3:
                    case FightType.ZHANCHANG:
                        hpline = ResMgr.GetSingle().GetUnit("AdHpLine").GetComponent<HpLine>();
                        hpline.SetInfo(_sprite, (_sprite.GetTeam() == m_self.GetTeam() ? false : true), true);
                        break;
                    default:
                        break;
                }
            }
        }
        if(hpline != null)
        {
            // Parents the bar under this page and resets its scale so it takes the page's
            // transform, then keeps it so later updates can find it by owner id.
            hpline.transform.parent = transform;
            hpline.transform.localScale = Vector3.one;
            hpline.gameObject.SetActive(true);
            m_line_list.Add(hpline);
        }

        // Radar arrows depend only on sprite type, so monsters and bosses get one in every fight
        // type and in edit mode.
        if (_sprite.GetRawInfo().m_type == SpriteType.MONSTER || _sprite.GetRawInfo().m_type == SpriteType.BOSS)
        {
            LeidaArrow larrow = ResMgr.GetSingle().GetUnit("LeidaArrow").GetComponent<LeidaArrow>();
            larrow.SetInfo(_sprite);
            larrow.BoundSelf(m_self);
            larrow.transform.parent = transform;
            larrow.transform.localScale = Vector3.one;
            larrow.transform.localRotation = Quaternion.identity;
            m_leida_list.Add(larrow);
        }
    }

    public void BoundSelf(ClientSprite _cs)
    {
        m_self = _cs;
        // Rebinding also updates the arrows already registered, while bars keep the flags they
        // were given at Reg time.
        for (int i = 0; i < m_leida_list.Count;i++)
        {
            m_leida_list[i].BoundSelf(_cs);
        }
    }

    public void UpdateMaxHp(ClientSprite _cs,int _max)
    {
        for (int i = 0;i < m_line_list.Count; i++)
        {
            // Scans the whole list, so every bar owned by the same sprite receives the change and
            // a sprite with no bar is ignored.
            if(m_line_list[i].GetOwnerID() == _cs.GetID())
            {
                m_line_list[i].UpdateMax(_max);
            }
        }
    }

    public void ResetHp(ClientSprite _cs, int _hp)
    {
        for (int i = 0; i < m_line_list.Count; i++)
        {
            if (m_line_list[i].GetOwnerID() == _cs.GetID())
            {
                m_line_list[i].ResetHp(_hp);
            }
        }
    }

    public void UpdateMp(ClientSprite _cs,int _change)
    {
        for (int i = 0; i < m_line_list.Count; i++)
        {
            if (m_line_list[i].GetOwnerID() == _cs.GetID())
            {
                m_line_list[i].UpdateMp(_change);
            }
        }
    }

    public void ResetMp(ClientSprite _cs, int _change)
    {
        for (int i = 0; i < m_line_list.Count; i++)
        {
            if (m_line_list[i].GetOwnerID() == _cs.GetID())
            {
                m_line_list[i].ResetMp(_change);
            }
        }
    }

    public void UpdateHp(ClientSprite _cs,int _attacker_id, int _change, AttackState _as)
    {
        for (int i = 0; i < m_line_list.Count; i++)
        {
            // The attacker id and attack state are not used here; they matter only for the
            // floating numbers in UpdateHpFront.
            if (m_line_list[i].GetOwnerID() == _cs.GetID())
            {
                m_line_list[i].UpdateHp(_change);
            }
        }
    }

    public void UpdateHpFront(ClientSprite _cs, int _attacker_id, int _change, AttackState _as, bool _skill)
    {
        // Numbers are shown only when the local sprite is hit or is the attacker, so fights
        // between other units show none.
        if (_cs == m_self || _attacker_id == m_self.GetID())
        {
            m_flynum_mgr.Shot(_cs, _change, _as, _skill);
        }
    }

    public void PushBuffer(ClientSprite _cs, IBuffer _str)
    {
        for (int i = 0; i < m_line_list.Count; i++)
        {
            if (m_line_list[i].GetOwnerID() == _cs.GetID())
            {
                m_line_list[i].PushBuffer(_str);
            }
        }
    }

    public void RemoveBuffer(ClientSprite _cs, IBuffer _str)
    {
        for (int i = 0; i < m_line_list.Count; i++)
        {
            if (m_line_list[i].GetOwnerID() == _cs.GetID())
            {
                m_line_list[i].RemoveBuffer(_str);
            }
        }
    }

    public void Focus(ClientSprite _cs)
    {

    }

    public void Release()
    {
        for (int i = 0; i < m_line_list.Count; i++)
        {
            // Entries are null-checked because a Unity object whose GameObject was destroyed
            // compares equal to null.
            if(m_line_list[i] != null)
            {
                m_line_list[i].Release();
            }
        }
        for (int i = 0; i < m_leida_list.Count; i++)
        {
            if (m_leida_list[i] != null)
            {
                m_leida_list[i].Release();
            }
        }
        m_line_list.Clear();
        m_leida_list.Clear();
        // This line has no null check, so Init must have been called before Release.
        m_flynum_mgr.Release();
    }

    public void ShowArrow(Vector3 _pos, Vector3 _tpos)
    {
        guid_arrow.ShowArrow(_pos, _tpos);
    }

    public void FlySpecIcon(ClientSprite _cs, string _icon,bool _follow,bool _dir)
    {
        // Calls made before Init are dropped silently.
        if(m_flynum_mgr != null)
        {
            m_flynum_mgr.Shot(_cs, _icon, _follow, _dir);
        }
    }

    public void FlySpecIcon(ClientSprite _cs, AttackState _state)
    {
        if (m_flynum_mgr != null)
        {
            m_flynum_mgr.Shot(_cs, 0, _state, false);
        }
    }

    public void ShowUI(bool _show)
    {
        for (int i = 0; i < m_line_list.Count; i++)
        {
            if (_show)
            {
                // Showing reopens only bars whose Alive() is true, so dead units stay hidden,
                // while hiding closes every bar.
                if (m_line_list[i].Alive())
                {
                    m_line_list[i].SwitchOpen(_show);
                }
            }
            else
            {
                m_line_list[i].SwitchOpen(_show);
            }
        }
    }
}
