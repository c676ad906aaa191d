/*
 * Owns every sprite and prop of one battle and advances them in Update, collecting the actions
 * they emit into one list returned to the caller. Each Update runs the drive messages, then
 * applies the queued position syncs, then, unless the game is over, checks the time limit and
 * updates sprites, props, the skill player, the AI brain (only after Begin) and the map. Hp
 * changes go through HpChange, which can lead to SpriteDead, CheckGameOver and GameOver; the
 * result comes back as a DmGameOver message that ends in RealGameOver. The score counters follow
 * deaths and can be overwritten from the network.
 */
using System.Collections.Generic;
using UnityEngine;

//
// 战斗逻辑引擎：管理精灵与道具，驱动输入、技能播放、AI，判定胜负
//
public class CoreEngine
{
    List<CoreSprite> m_sprite_list = new List<CoreSprite>();
    Dictionary<int, CoreSprite> m_sprite_dic = new Dictionary<int, CoreSprite>();
    List<CoreProp> m_prop_list = new List<CoreProp>();
    List<SyncPosInfo> m_pos_sync_list = new List<SyncPosInfo>();
    List<CoreSprite> m_ready_list = new List<CoreSprite>();
    SkillEffectPlayer m_skill_player = new SkillEffectPlayer();
    CoreAiBrain m_ai_brain = new CoreAiBrain();
    GameState m_game_state = GameState.NORMAL;
    bool m_begin;
    bool m_win_team;
    float m_left_score, m_right_score;

    public R3Map Map;

    public CoreEngine(R3Map _map, R3PlayerInfo _info)
    {
        Map = _map;
        for (int i = 0; i < _info.left_hero_list.Count; i++)
            AddSprite(new CoreSprite(_info.left_hero_list[i]));
        if (_info.right_hero_list != null)
        {
            for (int i = 0; i < _info.right_hero_list.Count; i++)
                AddSprite(new CoreSprite(_info.right_hero_list[i]));
        }
        if (_map != null)
        {
            // 区域里的怪物：进入区域时出生的(ENTER_AREA)等区域激活，其余开场就在
            for (int a = 0; a < _map.area_list.Count; a++)
            {
                List<R3HeroInfo> area_sprites = _map.area_list[a].sprite_list;
                for (int i = 0; i < area_sprites.Count; i++)
                {
                    if (area_sprites[i].born_type != MonsterBornType.ENTER_AREA)
                        AddSprite(new CoreSprite(area_sprites[i]));
                }
            }
            if (_map.prop_list != null)
            {
                for (int i = 0; i < _map.prop_list.Count; i++)
                {
                    if (_map.prop_list[i] == null) continue;
                    // Each prop is bound to this engine before it is listed, and null entries are
                    // skipped.
                    _map.prop_list[i].Bound(this);
                    m_prop_list.Add(_map.prop_list[i]);
                }
            }
            // BoundInfo receives only the sprites added so far, so ENTER_AREA monsters are not in
            // that list.
            _map.BoundInfo(m_sprite_list, this);
        }
    }

    /// <summary>
    /// Builds a battle from a plain hero list, with no map, props or area monsters.
    /// </summary>
    public CoreEngine(List<R3HeroInfo> _list)
    {
        for (int i = 0; i < _list.Count; i++)
            AddSprite(new CoreSprite(_list[i]));
    }

    void AddSprite(CoreSprite _cs)
    {
        // A sprite whose id is already present is dropped together with its AI, which keeps ids
        // unique across the list and the dictionary.
        if (m_sprite_dic.ContainsKey(_cs.GetID())) return;
        m_sprite_list.Add(_cs);
        m_sprite_dic.Add(_cs.GetID(), _cs);
        R3HeroInfo info = _cs.GetRawInfo();
        // 主角、AI 操控的英雄(机器人)与单机战斗的队友由自动战斗 AI(int.MaxValue)出招；开发设置关掉怪物或队友的 AI 时它们站着不动
        bool hasAi = info.IsMonster() ? DebugConfiger.GetSingle().MonsterAI()
            : info.m_type == SpriteType.TEAMMATE ? DebugConfiger.GetSingle().TeamAI() && (info.ai_control || !Single<FightState>.Instance.NeedSocket())
            : info.ai_control || info.m_type == SpriteType.SELF;
        // An offline teammate gets an AI whenever TeamAI is on, but online it also needs
        // ai_control. A sprite that is neither a monster nor a teammate needs ai_control or must
        // be SELF.
        if (hasAi)
        {
            // Monsters use their table ai_id, and everyone else uses int.MaxValue, which
            // CoreAiNormal.GetAi treats as the auto-fight tree.
            int ai_id = info.monster != null ? info.monster.ai_id : int.MaxValue;
            CoreAiNormal ai = new CoreAiNormal(_cs, ai_id, _cs.GetSkillList());
            ai.BoundCoreEngine(this);
            m_ai_brain.AddAi(ai);
        }
    }

    public void Begin()
    {
        // Until this is called, the AI brain is not updated and the time limit is not checked.
        m_begin = true;
    }

    public List<IAction> Update(float _dtime, List<IDriveMsg> _drive_list)
    {
        List<IAction> ret = new List<IAction>();
        if (_drive_list != null)
        {
            for (int i = 0; i < _drive_list.Count; i++)
            {
                // Each message is bound to this engine before DoLogic, and a null result adds
                // nothing.
                _drive_list[i].BoundCoreEngine(this);
                List<IAction> acts = _drive_list[i].DoLogic();
                if (acts != null) ret.AddRange(acts);
            }
        }
        for (int i = 0; i < m_pos_sync_list.Count; i++)
        {
            SyncPosInfo spi = m_pos_sync_list[i];
            // A sync is applied only when forced or when the sprite stands still, so a moving
            // sprite keeps its path. Syncs that are not applied are dropped by the Clear below.
            if (spi.sprite != null && (spi.force || !spi.sprite.IsMoving()))
                spi.sprite.SetPos(spi.pos);
        }
        m_pos_sync_list.Clear();
        // After GAME_OVER only drive messages and position syncs are handled. Below this, the
        // time-limit check passes false, so the left side loses; for example, LimitTime 90 reached
        // by UsedTime 90 with both sides alive.
        if (m_game_state == GameState.GAME_OVER)
            return ret;
        // 限时战斗：计时板走到限时(UsedTime 记为 LimitTime)双方都还在，攻方(左方)未能取胜；联网战斗由主机发出结算
        if (m_begin && (!Single<FightState>.Instance.NeedSocket() || Single<FightState>.Instance.isMaster) && Single<FightState>.Instance.LimitTime > 0 && Single<FightState>.Instance.UsedTime >= Single<FightState>.Instance.LimitTime)
            GameOver(false, null, ret);

        for (int i = 0; i < m_sprite_list.Count; i++)
            m_sprite_list[i].Update(_dtime, ret);
        for (int i = 0; i < m_prop_list.Count; i++)
            m_prop_list[i].Update(_dtime, ret);
        m_skill_player.Update(_dtime, ret);
        if (m_begin)
            m_ai_brain.Update(_dtime, ret);
        if (Map != null)
            Map.Update(_dtime, ret);
        return ret;
    }

    // ---- 精灵
    public CoreSprite GetSprite(int _id)
    {
        CoreSprite cs;
        m_sprite_dic.TryGetValue(_id, out cs);
        return cs;
    }
    public List<CoreSprite> GetSpriteList() { return m_sprite_list; }
    public Dictionary<int, CoreSprite> GetSpriteDic() { return m_sprite_dic; }
    public CoreProp GetProp(int _id) { return m_prop_list.Find(p => p.GetId() == _id); }
    public List<CoreProp> GetPropList() { return m_prop_list; }
    public CoreAiBrain GetAiBrain() { return m_ai_brain; }
    public SkillEffectPlayer GetSkillPlayer() { return m_skill_player; }

    public CoreSprite BornSprite(R3HeroInfo _info, List<IAction> _list, float _delay)
    {
        CoreSprite cs = new CoreSprite(_info);
        AddSprite(cs);
        _list.Add(new RaBornSprite(cs));
        return cs;
    }

    // 准备中的精灵（按帧出生）
    public void BornSpriteReady(R3HeroInfo _info, float _time)
    {
        // Returns early for an id already present, so the same id is never queued twice.
        if (m_sprite_dic.ContainsKey(_info.id)) return;
        CoreSprite cs = new CoreSprite(_info);
        m_ready_list.Add(cs);
        AddSprite(cs);
    }
    public void RemoveSpriteReady(R3HeroInfo _info)
    {
        // Only takes the sprite out of the ready list; it stays in the sprite list and the
        // dictionary.
        m_ready_list.RemoveAll(cs => cs.GetID() == _info.id);
    }

    public int GetAliveBossNum()
    {
        int num = 0;
        for (int i = 0; i < m_sprite_list.Count; i++)
        {
            R3HeroInfo info = m_sprite_list[i].GetRawInfo();
            if (m_sprite_list[i].GetHp() > 0 && info.m_type == SpriteType.BOSS)
                num++;
        }
        return num;
    }

    public void SpriteDead(CoreSprite _dead, CoreSprite _killer, List<IAction> _list)
    {
        // Hp is forced to 0 when a death is reported while hp remains.
        if (_dead.GetHp() > 0)
            _dead.UpdateHp(0);
        _dead.StopMove();
        // The AI brain and the map are told first. Then a death on the left side (GetTeam true)
        // scores for the right side, and the game-over check runs.
        m_ai_brain.RemoveMsg(_dead);
        if (Map != null)
            Map.SpriteDead(_dead);
        // 战场的比分：倒下一个，对方得一分(结算按比分定胜负)
        if (_dead.GetTeam()) m_right_score++;
        else m_left_score++;
        CheckGameOver(_killer, _list);
    }

    // 一方全灭则结束：发出结算消息，回到本引擎时 RealGameOver
    void CheckGameOver(CoreSprite _killer, List<IAction> _list)
    {
        // Runs only in NORMAL; READY_OVER and GAME_OVER stop any further checks.
        if (m_game_state != GameState.NORMAL) return;
        bool left_alive = false, right_alive = false;
        for (int i = 0; i < m_sprite_list.Count; i++)
        {
            if (m_sprite_list[i].GetHp() <= 0) continue;
            if (m_sprite_list[i].GetTeam()) left_alive = true;
            else right_alive = true;
        }
        // If both sides are wiped out in the same check, left_alive is false and the right side
        // wins.
        if (left_alive && right_alive) return;
        GameOver(left_alive, _killer, _list);
    }

    void GameOver(bool left_win, CoreSprite _killer, List<IAction> _list)
    {
        if (m_game_state != GameState.NORMAL) return;
        // READY_OVER blocks a second GameOver, from the time limit or another death, while the
        // result is on its way.
        m_game_state = GameState.READY_OVER;
        // 开场战斗不上报战报，也还没有角色可评分：不发结算消息，直接结束
        if (Single<FightState>.Instance.currentFightType == FightType.FIRSTBATTLE)
        {
            RealGameOver(left_win, 0, _list);
            return;
        }
        List<FightTongjiInfo> tongji = new List<FightTongjiInfo>();
        for (int i = 0; i < m_sprite_list.Count; i++)
            tongji.Add(m_sprite_list[i].GetTongjiInfo());
        // Scores are sent as ints, and a null killer is sent as 0.
        DmGameOver dgo = new DmGameOver(left_win, _killer != null ? _killer.GetID() : 0, (int)m_left_score, (int)m_right_score, tongji);
        // 联网战斗经服务器同步，单机直接在本引擎执行
        if (Single<FightState>.Instance.NeedSocket())
        {
            OnlineMgr.GetSingle().SendSyncInfo(dgo.GetMsg(), dgo);
        }
        else
        {
            dgo.BoundCoreEngine(this);
            _list.AddRange(dgo.DoLogic());
        }
    }

    public void HpChange(int _id, int _change, int _final, AttackState _as, int _attacker, List<IAction> _list, Vector3 _force, bool _skill, bool _net)
    {
        CoreSprite cs = GetSprite(_id);
        // Changes to a dead or unknown sprite do nothing, so each death is handled once.
        if (cs == null || cs.GetHp() <= 0) return;
        // UpdateHp clamps the result: hp 30 with change -50 gives 0, and healing stops at max hp.
        // RaHpChange still reports the raw change.
        cs.UpdateHp(cs.GetHp() + _change);
        _list.Add(new RaHpChange(_id, _change, _as, _attacker, _force));
        CoreSprite attacker = GetSprite(_attacker);
        // Only damage from a known attacker sets the last hitter.
        if (_change < 0 && attacker != null)
            cs.SetLastHiter(attacker);
        if (cs.GetHp() <= 0)
            SpriteDead(cs, attacker, _list);
    }

    public void TakeSkill(CoreSprite _self, CoreSprite _target, CoreSkill _skill, int _slot, List<IAction> _list, bool _net)
    {
        if (_skill == null) return;
        // The caster's target is set before the skill player starts the skill.
        _self.SetTarget(_target);
        m_skill_player.Play(this, _skill.GetId(), _skill.GetRawdata(), _slot, _skill.GetLv(), _self, _target, _list);
    }

    public void TakeEffect(int _skill_id, SkillEffect _se, CoreSprite _target, List<IAction> _list)
    {
        m_skill_player.PlayEffect(_skill_id, _se, _target, _list);
    }

    public void TakeEffect(CoreEngine _core, int _skill_id, int _effect_id, int _maker_id, CoreSprite _maker, CoreSprite _target, List<IAction> _list)
    {
        // Always plays the effect at level 1.
        m_skill_player.PlayEffect(_core, _skill_id, _effect_id, 1, _maker, _target, _list);
    }

    public void PushPosSync(SyncPosInfo _spi)
    {
        // Queued until the next Update, which either applies it or drops it.
        m_pos_sync_list.Add(_spi);
    }

    public void SetGameState(GameState _state) { m_game_state = _state; }

    public void RealGameOver(bool _win_team, int _attack_id, List<IAction> _list)
    {
        // Runs once, so later calls leave the first winner in place.
        if (m_game_state == GameState.GAME_OVER) return;
        m_win_team = _win_team;
        m_game_state = GameState.GAME_OVER;
        // The winner is also stored in FightState, outside the engine.
        Single<FightState>.Instance.WinTeam = _win_team;
        for (int i = 0; i < m_sprite_list.Count; i++)
            m_sprite_list[i].StopMove();
        _list.Add(new RaGameOver(_win_team));
    }

    public void ResetNetScore(float _left, float _right, int _status, int _gstatus, int _pross, List<IAction> _list)
    {
        // Replaces the local death counts with the given scores.
        m_left_score = _left;
        m_right_score = _right;
    }

    public void ReSetZcInfo()
    {
        m_left_score = m_right_score = 0;
    }

    // ---- 引导战斗
    CoreSprite Self() { return m_sprite_list.Find(s => s.GetRawInfo().m_type == SpriteType.SELF); }
    /// <summary>
    /// These guide helpers act on the first SELF sprite and do nothing if there is none. Clamping
    /// still applies, so FirstWarHpDown turns 101 hp into 50.
    /// </summary>
    public void SelfMpMax() { CoreSprite s = Self(); if (s != null) s.UpdateMp(s.GetRawInfo().max_mp); }
    public void FirstWarHeal() { CoreSprite s = Self(); if (s != null) s.UpdateHp(s.GetMaxHp()); }
    public void FirstWarHpDown() { CoreSprite s = Self(); if (s != null) s.UpdateHp(s.GetHp() / 2); }
    public void FirstBattleChangeHp() { FirstWarHpDown(); }
    public void FirstBattleValkyrjaHeal() { FirstWarHeal(); }
    /// <summary>
    /// Both start the battle just as Begin does.
    /// </summary>
    public void HeroComing() { m_begin = true; }
    public void GblComing() { m_begin = true; }
    public void GuideBornMonsterMsg(string _msg) { }

    public void OnGUI() { m_ai_brain.OnGUI(); }

    public void Release()
    {
        // The behavior trees are released through God first, then every list is emptied.
        if (God.GetSingle() != null)
            God.GetSingle().ReleaseAiTrees();
        m_sprite_list.Clear();
        m_sprite_dic.Clear();
        m_prop_list.Clear();
    }
}
