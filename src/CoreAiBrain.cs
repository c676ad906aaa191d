/*
 * Holds all AI controllers, drives their per-frame Update and routes combat messages to them.
 * Update is throttled through PerformanceTest, activates at most one queued behaviour tree per
 * pass, and feeds the static BattleStatistics. AddAi indexes each AI both in a list for ordered
 * iteration and in a dictionary keyed by owner sprite ID for GetAiMember lookups. Attack and hate
 * messages reach only the AI owning the hurt sprite, heal messages reach every AI on a team other
 * than the healer's, and removal messages reach all.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;

public class CoreAiBrain
{
    /// <summary>
    /// Queued trees are activated one per Update pass, spreading their start-up across frames.
    /// </summary>
    public List<BehaviorTree> AwakeBT = new List<BehaviorTree>();
    public static BattleStatistics Statistics = new BattleStatistics();
    private List<CoreAiBase> m_ai_list = new List<CoreAiBase>();
    private Dictionary<int, CoreAiBase> m_ai_dic = new Dictionary<int, CoreAiBase>();
    private float deltaTime;

    public void Update(float _dtime, List<IAction> _list) {
        if (!PerformanceTest.EnableAI)
        {
            return;
        }
        // When CheckUpdate reports no update is due the whole pass is skipped; a negative
        // deltaTime from it makes the loop below fall back to _dtime.
        if (!PerformanceTest.CheckUpdate("Core AI Brain", 0.01f, out deltaTime)) return;
        if (AwakeBT.Count > 0) {
            AwakeBT[0].gameObject.SetActive(true);
            AwakeBT.RemoveAt(0);
        }
        for (int i = 0; i < m_ai_list.Count; i++)
        {
            m_ai_list[i].Update((deltaTime < 0f ? _dtime : deltaTime), _list);
        }
        Statistics.Update(_dtime);
    }
    public void AddAi(CoreAiBase _ai)
    {
        // Dictionary.Add throws on a duplicate owner ID, and since it runs first a duplicate never
        // reaches the list.
        m_ai_dic.Add(_ai.GetOwner().GetID(), _ai);
        m_ai_list.Add(_ai);
    }
    public void AttackMsg(CoreSprite _attacker, CoreSprite _hurter, float _damage, HurtValueType damageType, AttackState attackState, int skillId)
    {
        Statistics.TakeDamage(_attacker, _damage, damageType, attackState, skillId);
        for (int i = 0; i < m_ai_list.Count; i++)
        {
            if (m_ai_list[i].GetOwner() == _hurter)
            {
                m_ai_list[i].AttackMsg(_attacker, _damage, damageType, attackState, skillId);
            }
        }
    }

    public void UnhitMsg(CoreSprite _attacker, int skillId)
    {
        // A miss is recorded as zero MAGIC damage with AttackState.MISS; no AI is notified.
        Statistics.TakeDamage(_attacker, 0f, HurtValueType.MAGIC, AttackState.MISS, skillId);

    }

    public void HealMsg(CoreSprite _healer, CoreSprite _hurter, float _damage, int skillId)
    {
        for (int i = 0; i < m_ai_list.Count; i++)
        {
            // Selection is by team, not by the healed sprite: every AI whose owner is on a
            // different team from the healer receives the message.
            if (m_ai_list[i].GetOwner().GetTeam() != _healer.GetTeam())
            {
                m_ai_list[i].HealMsg(_healer, _damage, skillId);
            }
        }
    }
    public void RemoveMsg(CoreSprite _attacker)
    {
        for (int i = 0; i < m_ai_list.Count; i++)
        {
            m_ai_list[i].RemoveSprite(_attacker);
        }
    }

    public void ForceAddHate(CoreSprite _attacker, CoreSprite _hurter, float _change)
    {
        for (int i = 0; i < m_ai_list.Count; i++)
        {
            if (m_ai_list[i].GetOwner() == _hurter)
            {
                m_ai_list[i].AddHate(_attacker, _change);
            }
        }
    }

    public CoreAiBaseMember GetAiMember(int spriteId)
    {
        // Only CoreAiNormal controllers expose a member; other AI types and unknown IDs yield
        // null.
        if (m_ai_dic.ContainsKey(spriteId) && m_ai_dic[spriteId] is CoreAiNormal)
            return (m_ai_dic[spriteId] as CoreAiNormal).GetAiMember();
        return null;
    }

    public List<CoreAiBase> GetAiList()
    {
        return m_ai_list;
    }

    public void OnGUI()
    {
        for (int i = 0; i < m_ai_list.Count; i++)
        {
            m_ai_list[i].OnGUI();
        }
    }
}
