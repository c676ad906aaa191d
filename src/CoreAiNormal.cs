/*
 * Runs one unit's AI each frame. CoreHater keeps the hate list and picks the target, CoreLover
 * picks the ally to look after, and a behavior tree bound once to the shared CoreAiBaseMember
 * reads both. Update refreshes the member's engine, action list, target and love target, then
 * hands the target to the owner through SetEnemy. Damage and extra hate reach the hate list
 * through ForceChange, and healing adds no hate.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;

/// <summary>
/// 普通AI：仇恨列表选目标，行为树(God.GetBehaviorTree 按怪物的 AI 表)用共享的 AiMember 出招和移动。
/// </summary>
public class CoreAiNormal : CoreAiBase
{
    public enum Mode
    {
        SKILL,
        MOVE,
    }

    /// 出招排序：非普攻在前，冷却长的(更强的)技能在前
    public static int _compass(CoreSkill _left, CoreSkill _right)
    {
        // A base skill compared with a non-base one returns 1, so the base skill sorts after it.
        // Otherwise the larger GetMaxCD comes first: with cds 8 and 3, 3.CompareTo(8) is -1, which
        // puts the 8 first.
        if (_left.IsBaseSkill() != _right.IsBaseSkill())
            return _left.IsBaseSkill() ? 1 : -1;
        return _right.GetMaxCD().CompareTo(_left.GetMaxCD());
    }

    public CoreHater Hater;
    private CoreAiBaseMember m_member;
    private BehaviorTree m_tree;
    private bool m_tree_bound;

    public CoreAiNormal(CoreSprite _owner, int _ai_id, List<CoreSkill> _skill_list) : base(_owner)
    {
        Hater = new CoreHater(_owner);
        m_member = new CoreAiBaseMember();
        m_member.AiId = _ai_id;
        m_member.Owner = _owner;
        m_member.IOE = m_ioe;
        m_member.Hater = Hater;
        m_member.SkillList = _skill_list;
        m_member.Mode = Mode.SKILL;
    }

    // 行为树在战斗引擎就位后才取(主角的自动战斗树向 God 的引擎找精灵)；树的任务通过共享变量
    // "AiMember" 读这个成员，绑定后树才启动
    public BehaviorTree GetAi()
    {
        if (!m_tree_bound)
        {
            // The flag is set before the lookup, so a tree that comes back null stays null and is
            // never looked up again.
            m_tree_bound = true;
            m_tree = God.GetSingle().GetBehaviorTree(m_owner.GetID(), m_member.AiId);
            // 职业的自动战斗树只有一棵，归主角；AI 操控的英雄(机器人)用同一棵树的自己一份
            if (m_tree != null && m_member.AiId == int.MaxValue && m_owner.GetRawInfo().m_type != SpriteType.SELF)
            {
                BehaviorTree own = new UnityEngine.GameObject("AutoFightAI_" + m_owner.GetID()).AddComponent<BehaviorTree>();
                own.transform.parent = God.GetSingle().transform;
                own.RestartWhenComplete = true;
                own.ExternalBehavior = m_tree.ExternalBehavior;
                m_tree = own;
            }
            // Status is reset and the member stored in the tree before EnableBehavior, so the
            // tree's first run already finds this unit's member.
            m_member.ResetAiStatus();
            if (m_tree != null && m_tree.GetVariable("AiMember") != null)
                m_tree.GetVariable("AiMember").SetValue(m_member);
            if (m_tree != null)
                m_tree.EnableBehavior();
        }
        return m_tree;
    }

    public CoreAiBaseMember GetAiMember()
    {
        return m_member;
    }

    public CoreHater GetHater()
    {
        return Hater;
    }

    public bool CheckAiAlive()
    {
        return m_owner.GetHp() > 0;
    }

    public override void Update(float _dtime, List<IAction> _list)
    {
        if (!CheckAiAlive())
            return;
        // This does nothing after the first call. The binding therefore waits for the first Update
        // with the owner alive, when the engine is already bound.
        GetAi();
        m_member.CoreEngine = m_core_engine;
        // Created once, on the first Update, because it needs the engine.
        if (m_member.Lover == null)
            m_member.Lover = new CoreLover(m_owner, m_core_engine);
        m_member.ActionList = _list;
        Hater.Update(_dtime);
        // 还没有仇恨时，视野(ioe)里的敌人被发现(同 ReawakeAction)
        if (Hater.HaterCount() == 0)
        {
            List<CoreSprite> sprites = m_core_engine.GetSpriteList();
            for (int i = 0; i < sprites.Count; i++)
            {
                if (sprites[i].GetTeam() != m_owner.GetTeam() && sprites[i].GetHp() > 0
                    && UnityEngine.Vector3.Distance(sprites[i].GetPos(), m_owner.GetPos()) < m_ioe
                    && Hater.FindOne(sprites[i]))
                {
                    // RaAwake is sent only for enemies that Hater.FindOne accepts. The scan runs
                    // only while the hate list is empty, so it stops as soon as any hate exists.
                    _list.Add(new RaAwake(m_owner.GetID(), sprites[i].GetID()));
                }
            }
        }
        m_member.Target = Hater.GetTarget();
        // 主角只在自动战斗时由 AI 出招
        if (m_owner.GetRawInfo().m_type != SpriteType.SELF || Single<FightState>.Instance.IsAutoFight)
            m_owner.SetEnemy(m_member.Target);
        if (m_member.Lover != null)
        {
            m_member.LoveTarget = m_member.Lover.GetTarget();
            m_owner.SetLover(m_member.LoveTarget);
        }
    }

    public override void AttackMsg(CoreSprite _attacker, float _damage, HurtValueType damageType, AttackState attackState, int skillId)
    {
        // Damage becomes hate of the same amount with true as the third argument; AddHate passes
        // false instead.
        Hater.ForceChange(_attacker, _damage, true);
    }

    public override void HealMsg(CoreSprite _healer, float _damage, int skillId)
    {
    }

    public override void AddHate(CoreSprite _attacker, float _hate)
    {
        Hater.ForceChange(_attacker, _hate, false);
    }

    public override void RemoveSprite(CoreSprite _sprite)
    {
        Hater.Remove(_sprite);
    }
}
