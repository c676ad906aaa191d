/*
 * Tracks a pooled CoreHate record for each opponent, each holding an accumulating hate value, and
 * chooses the unit's main target from those records. FindOne and ForceChange create records;
 * ForceChange also adds hate and can spread it to nearby CoreAiNormal allies, waking their
 * behavior trees. Update advances every record's hate each tick. GetTarget drops dead or same-team
 * entries before picking the live one with the most hate, with a threshold before it switches.
 * Whenever a record leaves the dictionary it is reset and returned to ObjectPool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BehaviorDesigner.Runtime;

/// <summary>
/// 仇恨管理 服务端版本
/// </summary>
public class CoreHater : ICoreHate
{
    //仇恨者
    private CoreSprite m_self;
    //主要目标
    private CoreHate m_current;
    //仇恨临时列表
    private List<CoreSprite> m_remove_list = new List<CoreSprite>();
    //仇恨列表
    private Dictionary<CoreSprite, CoreHate> m_hate_dic = new Dictionary<CoreSprite, CoreHate>();

    //必须有一个空的构造函数
    public CoreHater() { }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="_self">目标AI</param>
    public CoreHater(CoreSprite _self)
    {
        // m_self is only set here, and FindOne, ForceChange, GetTarget and ChangeTarget all
        // dereference it.
        m_self = _self;
    }

    /// <summary>
    /// 发现敌人
    /// </summary>
    /// <param name="_target"></param>
    /// <returns>是否第一次发现</returns>
    public bool FindOne(CoreSprite _target)
    {
        //只有战斗场景才有效,第一阶段不广播
        if (Single<GameCore.SceneMgr>.Instance.Loaded("JY") && m_self.GetPathId() < 9 && !m_self.GetRawInfo().IsMonster())
        {
            //自己不是被击中的,就需要判断距离
            if (m_self.GetFollower() == null || m_self.GetFollower().GetEnemy() != _target)
            {
                // In that scene, for a non-monster with path id below 9, the distance test is
                // skipped only when a follower exists and its enemy is this target; otherwise a
                // target more than 5 away, e.g. at 6, returns false and is not recorded.
                float distance = (_target.GetPos() - m_self.GetPos()).magnitude;
                if (distance > 5f) //假设广播半径为5米
                {
                    return false;
                }
            }
        }
        // Returns true only when this addition leaves exactly one entry, i.e. the first target
        // found while the list was empty; a known target or a second new one returns false.
        if (!m_hate_dic.ContainsKey(_target))
        {
            CoreHate hate = ObjectPool.Get<CoreHate>();
            hate.target = _target;
            m_hate_dic.Add(_target, hate);
            //第一次发现目标，广播附近所有的怪物，广播时忽略掉冷却时间
            if (m_hate_dic.Count == 1)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 强制改变仇恨
    /// </summary>
    /// <param name="_target"></param>
    /// <param name="_change"></param>
    /// <param name="delive">是否传递</param>
    public void ForceChange(CoreSprite _target, float _change, bool delive)
    {
        // Same-team sources are ignored entirely, so allies never get a record.
        if (_target.GetTeam() == m_self.GetTeam())
        {
            return;
        }
        // When CanBeAiSelect is false, an entry is still created but receives no hate.
        if (!m_hate_dic.ContainsKey(_target))
        {
            CoreHate hate = ObjectPool.Get<CoreHate>();
            hate.target = _target;
            m_hate_dic.Add(_target, hate);
        }
        //死人不加仇恨
        if (_target.CanBeAiSelect())
        {
            m_hate_dic[_target].hates.AddHate(_change);
        }
        //广播给其他怪物
        if (delive)
        {
            // Each candidate must be a CoreAiNormal other than this unit, alive, and without any
            // positive hate yet; the nested call passes false, so the spread goes only one hop.
            List<CoreAiBase> ais = God.GetSingle().GetEngine().Core.GetAiBrain().GetAiList();
            foreach (var ai in ais)
            {
                if (!(ai is CoreAiNormal))
                {
                    continue;
                }
                CoreAiNormal other = ai as CoreAiNormal;
                //冷却时间未结束
                if (ai.GetOwner() == m_self || other.Hater.HaveHate() || !other.CheckAiAlive())
                {
                    continue;
                }
                //怪物单独处理
                int id = m_self.GetRawInfo().IsMonster() ? m_self.GetRawInfo().sid : (int)m_self.GetRawInfo().m_type == (int)CoreSprite.Type.Main ? int.MaxValue : 0;
                JDMonster monster = StaticDatar.G.m_Monster_dic.ContainsKey(id) ? StaticDatar.G.m_Monster_dic[id] : null;
                //每个怪物都有广播范围，引杀怪物读主角的
                if (monster != null && ai.GetOwner().GetTeam() == m_self.GetTeam())
                {
                    // Only same-team allies within hoe * 0.01 of this unit are reached; e.g. hoe
                    // 500 gives a radius of 5.
                    if ((ai.GetOwner().GetPos() - m_self.GetPos()).magnitude <= monster.hoe * 0.01f)
                    {
                        //开始广播
                        if (other.GetAiMember().AiStatus.AwakeUpTime == 0)
                        {
                            other.GetAiMember().AiStatus.AwakeUpTime = UnityEngine.Time.time;
                            God.GetSingle().GetEngine().Core.GetAiBrain().AwakeBT.Add(other.GetAi());
                        }
                        other.GetHater().ForceChange(_target, _change, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    public void Update(float _time)
    {
        // Every record gets the same elapsed time; how hate changes over time is decided by the
        // hates object.
        for (int i = 0; i < m_hate_dic.Count; i++)
        {
            m_hate_dic.ElementAt(i).Value.hates.Update(_time);
        }
    }

    /// <summary>
    /// 删除一个仇恨
    /// </summary>
    /// <param name="_target">目标</param>
    public void Remove(CoreSprite _target)
    {
        // The record is reset and pooled before its key is dropped, the same cleanup used in
        // GetTarget, ChangeTarget and Reset.
        if (m_hate_dic.ContainsKey(_target))
        {
            m_hate_dic[_target].Reset();
            ObjectPool.Return<CoreHate>(m_hate_dic[_target]);
            m_hate_dic.Remove(_target);
        }
    }

    /// <summary>
    /// 获取主要目标
    /// </summary>
    /// <returns></returns>
    public CoreSprite GetTarget()
    {
        //优先使用战斗状态中的当前目标
        if ((int)m_self.GetRawInfo().m_type == (int)CoreSprite.Type.Main && Single<FightState>.Instance.CurrentTarget != null && Single<FightState>.Instance.CurrentTarget.GetCore().GetHp() > 0)
        {
            // For the Main type, the fight state's current target wins whenever its hp is above 0,
            // and the hate list is then neither pruned nor consulted.
            return Single<FightState>.Instance.CurrentTarget.GetCore();
        }
        if (m_hate_dic.Count == 0)
        {
            return null;
        }
        //更新仇恨列表
        for (int i = 0; i < m_hate_dic.Count; i++)
        {
            // Pruning takes two passes: entries with hp at or below 0, or now on this unit's team,
            // are reset, pooled and queued in m_remove_list, then removed afterwards, so the
            // ElementAt indexing is not disturbed mid-loop; m_current is cleared if it is one of
            // them.
            if ((m_hate_dic.ElementAt(i).Value.target.GetHp() <= 0) || (m_hate_dic.ElementAt(i).Value.target.GetTeam() == m_self.GetTeam()))
            {
                if (m_current == m_hate_dic.ElementAt(i).Value)
                {
                    m_current = null;
                }
                m_hate_dic.ElementAt(i).Value.Reset();
                ObjectPool.Return<CoreHate>(m_hate_dic.ElementAt(i).Value);
                m_remove_list.Add(m_hate_dic.ElementAt(i).Key);
            }
        }
        for (int i = 0; i < m_remove_list.Count; i++)
        {
            m_hate_dic.Remove(m_remove_list[i]);
        }
        m_remove_list.Clear();
        //如果当前目标已经死亡
        if (m_current != null)
        {
            // This also clears a current record whose target is null.
            if (((m_current.target != null) && ((m_current.target.GetHp() <= 0) || (m_current.target.GetTeam() == m_self.GetTeam()))) || m_current.target == null)
            {
                m_current = null;
            }
        }
        //更新目标
        CoreHate new_target = null;
        // Keeps the first live opposing record and replaces it only when HateCompare finds
        // strictly higher hate, so ties keep the earlier dictionary entry.
        for (int i = 0; i < m_hate_dic.Count; i++)
        {
            if ((m_hate_dic.ElementAt(i).Value.target.GetHp() > 0) && (m_hate_dic.ElementAt(i).Value.target.GetTeam() != m_self.GetTeam()))
            {
                if (new_target == null)
                {
                    new_target = m_hate_dic.ElementAt(i).Value;
                }
                else if (HateCompare(m_hate_dic.ElementAt(i).Value, new_target))
                {
                    new_target = m_hate_dic.ElementAt(i).Value;
                }
            }
        }
        if (new_target != null)
        {
            if (new_target != m_current)
            {
                if (m_current == null)
                {
                    m_current = new_target;
                }
                else
                {
                    // With a current target, a different leader takes over only if its hate
                    // exceeds the current hate times hate_guide_offset, truncated to int; e.g.
                    // offset 1.2 and current hate 100 needs more than 120, otherwise the current
                    // target is kept.
                    if (new_target.hates.GetHate() > (int)(m_current.hates.GetHate() * StaticDatar.GetSingle().m_config_dic["1"].hate_guide_offset))
                    {
                        m_current = new_target;
                    }
                }
            }
            // m_current is non-null here: it was either kept or just set from new_target.
            return m_current.target;
        }
        // Reached only when no record has a live opposing target.
        return null;
    }

    /// <summary>
    /// 强制更换目标(广播了一个范围内所有怪物)
    /// </summary>
    public void ChangeTarget(CoreEngine coreEngine)
    {
        if (m_hate_dic.Count == 0)
        {
            return;
        }
        // GetTarget runs first, so pruning happens and the present target is excluded from the
        // candidates.
        CoreSprite oldTarget = GetTarget();
        List<CoreSprite> _spriteList = coreEngine.GetSpriteList().FindAll((CoreSprite sprite) => {
            return sprite != null && sprite.GetTeam() != m_self.GetTeam() && sprite.GetHp() > 0 && oldTarget != sprite;
        });
        // With no other living opponent, the hate list is left untouched.
        if (_spriteList.Count == 0)
        {
            return;
        }
        // The int overload of Random.Range excludes the upper bound, so the index is always valid;
        // the whole list is then replaced by one fresh record for the pick, which becomes
        // m_current.
        int _index = UnityEngine.Random.Range(0, _spriteList.Count);
        CoreSprite _newTarget = _spriteList[_index];
        foreach (var item in m_hate_dic.Values)
        {
            item.Reset();
            ObjectPool.Return<CoreHate>(item);
        }
        m_hate_dic.Clear();
        CoreHate hate = ObjectPool.Get<CoreHate>();
        hate.target = _newTarget;
        m_hate_dic.Add(_newTarget, hate);
        m_current = hate;
    }

    public int HaterCount() { return m_hate_dic.Count; }

    public bool HaveHate()
    {
        // Records with zero hate, like those FindOne creates, do not count; only a value above 0
        // makes this true.
        bool _flag = false;
        for (int i = 0; i < m_hate_dic.Count; i++)
        {
            if (m_hate_dic.ElementAt(i).Value.hates.GetHate() > 0)
            {
                _flag = true;
                break;
            }
        }
        return _flag;
    }

    //系数大的会被带走
    private bool HateCompare(CoreHate hate1, CoreHate hate2)
    {
        // Requires strictly greater hate and checks selectability only for hate1.
        return hate1.hates.GetHate() > hate2.hates.GetHate() && hate1.target.CanBeAiSelect();
    }

    public void OnGUI()
    {
        // Draws the current target name at y 200 and one 30-pixel row per record below it; Unity
        // GUI calls like this belong inside an OnGUI callback.
        GUI.Label(new Rect(0, 200, 1000, 30), string.Format("当前目标:{0}", m_current == null ? "空" : m_current.target.GetRawInfo().GetName()));
        int _height = 30;
        foreach (var item in m_hate_dic)
        {
            GUI.Label(new Rect(0, 200 + _height, 1000, 30), item.Key.GetRawInfo().GetName() + "  Hate:" + item.Value.hates.GetHate());
            _height += 30;
        }
    }

    public void Reset()
    {
        // Leaves no current target and an empty list, with every record returned to the pool.
        m_current = null;
        for (int i = 0; i < m_hate_dic.Count; i++)
        {
            m_hate_dic.ElementAt(i).Value.Reset();
            ObjectPool.Return<CoreHate>(m_hate_dic.ElementAt(i).Value);
        }
        m_hate_dic.Clear();
    }
}
