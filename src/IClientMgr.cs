/*
 * Abstract contract for the client-side fight manager. It covers lookups of sprites, props, the
 * map and pages, and calls for hit points, mana, score, skills, flying objects and game over, all
 * of which a concrete subclass must implement.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class IClientMgr
{
    public abstract ClientSprite GetSprite(int _id);
    public abstract ClientProp GetProp(int _id);
    public abstract List<ClientSprite> GetSpriteList();
    public abstract void ChangeAreaStatus(int _id, MmArea.Status _status, bool _need_ani);
    public abstract void BornSprite(CoreSprite _cs);
    public abstract FightPage GetFightPage();
    public abstract void DelayTryUseSkill(int _pid, int _id, float _delay);
    public abstract void SetGameOver(bool _win);
    public abstract void OverShow(bool _win);
    public abstract void ResetHp(int _id, int _hp);

    public abstract void UpdateBzdxRes(int _res);
    public abstract void UpdateScore(int _left, int _right, int _status, int _gstatus, int _pross);
    public abstract void UpdateHp(int _id, int _attack_id, int _change, AttackState _as);
    public abstract void UpdateHpFront(int _id, int _attack_id, int _change, AttackState _as, bool _skill);
    public abstract void UpdateMaxHp(int _id, int _max);
    public abstract void UpdateMp(int _id, int _change);
    public abstract void ResetMp(int _id, int _mp);
    public abstract void UseSkill(int _hid, int _id);
    public abstract void UnFocus(ClientSprite _sprite);
    public abstract void OffLine(int _id);

    public abstract void DisApear(int _id);
    public abstract void RemoveProp(ClientProp _cp);
    public abstract ClientSprite GetSelf();
    public abstract SpritePage GetSpritePage();
    public abstract R3Map GetMap();
    /// <summary>
    /// Flying objects are added as ClientFlyObj wrappers but removed by their SkillFlyObjInfo core
    /// or by player id.
    /// </summary>
    public abstract void PushFlyObj(ClientFlyObj _obj);
    public abstract void RemoveFlyObj(SkillFlyObjInfo _obj);
    public abstract void RemoveFlyObjByPlayer(int _pid);
    public abstract void RefreshSkill(int _skill_id);

    public abstract void OnGUI();

    /// <summary>
    /// The protected constructor allows only subclasses to create an instance.
    /// </summary>
    protected IClientMgr()
    {
    }
    /// <summary>
    /// LastHit is the only member with a default body, which does nothing, so subclasses override
    /// it only where needed.
    /// </summary>
    public virtual void LastHit()
    {
    }
}
