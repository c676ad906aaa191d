/*
 * Behaviour-tree task that picks and starts a skill for the owner or sets a move goal. It
 * throttles itself through AiStatus.LimitTime and first works off any deferred cast. Otherwise it
 * splits usable skills into those fully fitting (AllFitList) and those fitting except for distance
 * (BaseFitList): the best fitting skill is cast or deferred by SkillDelay, the best out-of-range
 * one sets CloseTarget and DestinationPos with Mode MOVE for MoveAction, and with neither the
 * owner heads for its follower through a SameTargetSquadController slot.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;
using CodeStage.AntiCheat.ObscuredTypes;

public class SkillAction : Action
{
	public SharedCoreAiBaseMember AiMember;
    /// <summary>
    /// Seconds a deferred cast waits, since the countdown subtracts Time.time differences.
    /// </summary>
    public ObscuredFloat SkillDelay = 0.5f;

    public override TaskStatus OnUpdate()
    {            
        AiStatus aiStatus = AiMember.Value.AiStatus;

        // Example: a negative LimitTime is reset to 0.2 and the body runs; later calls subtract
        // elapsed time and fail until LimitTime falls below zero, so the body runs about every 0.2
        // seconds.
        if (aiStatus.LimitTime < 0f)
        {
            aiStatus.LimitTime = 0.2f;
        }
        else
        {
            float delta = Time.time - aiStatus.LastUpdateTime;
            aiStatus.LimitTime -= delta;
            aiStatus.LastUpdateTime = Time.time;
            return TaskStatus.Failure;
        }
        aiStatus.LastUpdateTime = Time.time;

        // The deferred cast fires on the tick the countdown crosses zero; the task fails on every
        // counting tick, including that one.
        if (aiStatus.SkillDelayCountdown > 0f && aiStatus.DelaySkillParameters != null)
        {
            aiStatus.SkillDelayCountdown -= (Time.time - aiStatus.LastDelayUpdateTime);
            aiStatus.LastDelayUpdateTime = Time.time;
            if (aiStatus.SkillDelayCountdown < 0f)
            {
                AIHelper.CastSkill(AiMember, aiStatus.DelaySkillParameters);
            }
            return TaskStatus.Failure;
        }
        if (AiMember.Value.Owner.GetHp() <= 0)
        {
            return TaskStatus.Failure;
        }

        AiMember.Value.BaseFitList.Clear();
        AiMember.Value.AllFitList.Clear();
        CoreSkill canCastSkill = null;
        // Skills whose t_t is 0 or whose ID is in SkillFilter are never considered; list order
        // does not matter because both lists are sorted before use.
        for (int i = AiMember.Value.SkillList.Count - 1; i >= 0; i--)
        {
            if (AiMember.Value.SkillList[i].GetRawdata().t_t == 0 || AiMember.Value.SkillFilter.Contains(AiMember.Value.SkillList[i].GetId())) continue;
            if (AiMember.Value.SkillList[i].AiBaseFit())
            {                
                if (AiMember.Value.SkillList[i].AiDisFit())
                {                    
                    AiMember.Value.AllFitList.Add(AiMember.Value.SkillList[i]);                   
                }
                else if(GetTarget(AiMember.Value.SkillList[i])!=null && GetTarget(AiMember.Value.SkillList[i]).GetHp() > 0)
                {                    
                    AiMember.Value.BaseFitList.Add(AiMember.Value.SkillList[i]);
                }
            }
        }
        if (AiMember.Value.AllFitList.Count > 0)
        {
            // Lists are ordered with CoreAiNormal._compass and the first entry is taken.
            AiMember.Value.AllFitList.Sort(CoreAiNormal._compass);
            canCastSkill = AiMember.Value.AllFitList[0];
            // set skill's target as ai's target for the convenience of performance
            CoreSprite target = canCastSkill.AiGetTarget();
            AiMember.Value.Owner.SetTarget(target);
            
            AiSkillParameters parameters = ObjectPool.Get<AiSkillParameters>();
            parameters.SkillId = canCastSkill.GetId();
            parameters.SkillLevel = 0;
            parameters.RuneId = canCastSkill.GetRawdata().r_p;
            parameters.ShouldAimTarget = true;
            parameters.ShouldCast = false;
            parameters.TaskId = 0;

            // check connection with skill unit
            if (!AiMember.Value.Owner.CanUseSkill(canCastSkill.GetRawdata()))
            {
                return TaskStatus.Failure;
            }
            // cast skill immediately if skill's target is alive, else execute connection skill
            if (target.GetHp() > 0)
            {
                // cast skill after connection skill has casted
                CoreSkill recentSkill = AiMember.Value.Owner.GetSkillList()[0];
                // The chosen skill is cast at once only if it is the first entry of the owner's
                // skill list; any other is parked in DelaySkillParameters and cast by the
                // countdown branch above.
                if (canCastSkill.GetId() != recentSkill.GetId())
                {
                    aiStatus.DelaySkillParameters = parameters;
                    aiStatus.SkillDelayCountdown = SkillDelay;
                    aiStatus.LastDelayUpdateTime = Time.time;
                    return TaskStatus.Failure;
                }

                // On this path the pooled parameters are reset and returned right after casting;
                // the deferred path keeps them in AiStatus instead.
                AIHelper.CastSkill(AiMember, parameters);
                parameters.Reset();
                ObjectPool.Return(parameters);
                AiMember.Value.Owner.UseSkill(canCastSkill.GetId(), canCastSkill.GetMaxCD(), 0, canCastSkill.GetRawdata(), AiMember.Value.ActionList);
            }
        }
        else if (AiMember.Value.BaseFitList.Count > 0)
        {
            AiMember.Value.BaseFitList.Sort(CoreAiNormal._compass);
            canCastSkill = AiMember.Value.BaseFitList[0];
            CoreSprite target = GetTarget(canCastSkill);
            // Moving starts only beyond skill distance plus target radius; GetDest then places the
            // goal just inside skill distance from the target, on the owner's side.
            if (AiMember.Value.Owner.CanMove() && Vector3.Distance(target.GetPos(), AiMember.Value.Owner.GetPos()) > canCastSkill.GetSkillDis() + target.GetRadius())
            {
                AiMember.Value.CloseTarget = target;
                AiMember.Value.CloseTargetPos = target.GetPos();
                AiMember.Value.CloseGuideDis = canCastSkill.GetSkillDis();
                Vector3 destination = GetDest(target.GetPos(), AiMember.Value.CloseGuideDis - 0.099999994f);
                AiMember.Value.DestinationPos = destination;
                AiMember.Value.Mode = CoreAiNormal.Mode.MOVE;
            }
        }
        else
        {
            CoreSprite follower = AiMember.Value.Owner.GetFollower();
            if (follower != null)
            {
                // Config entry "1" gives follow_min without a hate target and flollow_max with
                // one.
                float minFollowDst = StaticDatar.GetSingle().m_config_dic["1"].follow_min;
                if (AiMember.Value.Target != null)
                {
                    minFollowDst = StaticDatar.GetSingle().m_config_dic["1"].flollow_max;
                }
                if (Vector3.Distance(follower.GetPos(), AiMember.Value.Owner.GetPos()) > minFollowDst)
                {
                    AiMember.Value.CloseTarget = follower;
                    AiMember.Value.CloseTargetPos = follower.GetPos();
                    AiMember.Value.CloseGuideDis = 3f;

                    SameTargetSquadController.Instance.Add(AiMember.Value, follower);
                    Vector3 destination = SameTargetSquadController.Instance.GetDestnation(AiMember.Value, follower);
                    AiMember.Value.DestinationPos = destination;
                    // The destination's height is clamped to zero or above.
                    AiMember.Value.DestinationPos.y = (AiMember.Value.DestinationPos.y < 0f ? 0f : AiMember.Value.DestinationPos.y);

                    // GetDestnation returns the owner's own position when it cannot place the
                    // owner, so the follower's position is used instead.
                    if (AiMember.Value.DestinationPos == AiMember.Value.Owner.GetPos())
                    {
                        AiMember.Value.DestinationPos = AiMember.Value.CloseTargetPos;
                    }

                    AiMember.Value.Mode = CoreAiNormal.Mode.MOVE;
                }
            }
        }
        return TaskStatus.Success;
    }

    /// <summary>
    /// Without FindClosestEnermy this is the skill's own target, possibly null; with it, a null
    /// skill target falls back to the nearest sprite of another team regardless of HP, or null if
    /// none.
    /// </summary>
    private CoreSprite GetTarget(CoreSkill skill)
    {
        if (AiMember.Value.FindClosestEnermy == false)
        {
            return skill.AiGetTarget();
        }

        CoreSprite target = skill.AiGetTarget();
        if (target != null)
            return target;

        CoreSprite candidate = null;
        float dst = float.MaxValue;
        for (int i = 0; i < AiMember.Value.CoreEngine.GetSpriteList().Count; i++)
        {
            CoreSprite sprite = AiMember.Value.CoreEngine.GetSpriteList()[i];
            if (AiMember.Value.Owner.GetTeam() != sprite.GetTeam())
            {
                float test_dst = (AiMember.Value.Owner.GetPos() - sprite.GetPos()).magnitude;
                if (test_dst < dst)
                {
                    candidate = sprite;
                    dst = test_dst;
                }
            }
        }
        return candidate;
    }
    /// <summary>
    /// Example: owner at (10,0,0), _pos at the origin and _stop_dis 3 give (3,0,0); an owner nearer
    /// than _stop_dis gets its own position back.
    /// </summary>
    private Vector3 GetDest(Vector3 _pos, float _stop_dis)
    {
        Vector3 diff = (AiMember.Value.Owner.GetPos() - _pos);
        float dst = diff.magnitude;
        diff.Normalize();
        _pos += diff * Mathf.Min(_stop_dis, dst);        
        return _pos;
    }
}
