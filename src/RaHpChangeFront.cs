/*
 * Passes one health change to the client engine's UpdateHpFront, the display side of a health
 * change, with target, attacker, amount, attack state and whether a skill caused it, and finishes
 * in the same call.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// 血量变化的前端表现
public class RaHpChangeFront : IAction
{
    ObscuredInt m_id;
    ObscuredInt m_change;
    AttackState m_as;
    ObscuredInt m_attack_id;
    Vector3 m_dir;
    ObscuredBool m_skill;

    public RaHpChangeFront(int _id, int _change, AttackState _as, int _attack_id, Vector3 _dir, bool _skill)
    {
        m_id = _id;
        m_change = _change;
        m_as = _as;
        m_attack_id = _attack_id;
        m_dir = _dir;
        m_skill = _skill;
    }

    public override void DoLogic()
    {
        m_client_engine.UpdateHpFront(m_id, m_attack_id, m_change, m_as, m_skill);
        m_finish = true;
    }
}
