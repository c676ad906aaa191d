/*
 * Gates a behaviour-tree branch on per-task limits held in the AI status. A task fails while
 * inactive, in another state, over its run count or inside its cooldown period. It also fails
 * while the owner is still walking to a squad slot near its enemy. Queued skills are cast from
 * here, and a successful cast updates the count and cooldown of the task that queued it. Pause and
 * resume times are logged from global events between OnAwake and OnBehaviorComplete, which must
 * stay paired.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using GameCore;
using UnityEngine;
using System.Collections.Generic;

public class AiTaskLimitCondition : ParameterizedConditional{
    public int Times = 0;
    public int Period = 0;

    Vector3 mOrigPos = Vector3.zero;
    Vector3 mDestPos = Vector3.zero;
    
    private List<GamePauseEvent> mPauseEvents = new List<GamePauseEvent>();

    public AiTaskLimitCondition() {
    }

    /// <summary>
    /// Subscribes the same handlers that OnBehaviorComplete removes.
    /// </summary>
    public override void OnAwake(){
        Single<EventManager>.Instance.AddListener("GamePause", HandlePause);
        Single<EventManager>.Instance.AddListener("GameResume", HandleResume);
    }

    public override TaskStatus OnUpdate() {
        // With no limit entry every limit check below is skipped, so the task is never blocked by
        // limits.
        var aiLimit = AiMember.Value.AiStatus.TaskLimits.ContainsKey(TaskId) ? AiMember.Value.AiStatus.GetAiTaskLimit(TaskId) : null;
        if (aiLimit!=null && !aiLimit.IsActive) {
            return TaskStatus.Failure;
        }
        if (aiLimit != null &&  aiLimit.StateId != AiMember.Value.AiStatus.StateId)
        {
            return TaskStatus.Failure;
        }
        // A Times of zero or less means no run cap.
        if (aiLimit != null && Times > 0 &&  aiLimit.ExcutedTimes >= (ulong)Times) {
            return TaskStatus.Failure;
        }
        // Period is in milliseconds. With PeriodStartTime 5 and Period 2000, the task fails until
        // Time.time reaches 7.
        if (aiLimit != null && aiLimit.PeriodStartTime + Period / 1000f > Time.time) {
            return TaskStatus.Failure;
        }

        // Copies the value only when no pending target is stored, so a pending target is never
        // overwritten.
        if (aiLimit != null && aiLimit.MoveToTarget > 0 && AiMember.Value.AiStatus.TempMoveToTarget == 0)
        {
            AiMember.Value.AiStatus.TempMoveToTarget = aiLimit.MoveToTarget;
        }

        // Non-monsters get -1 and so always take the collision check.
        var monsterId = AiMember.Value.Owner.GetRawInfo().IsMonster() ? AiMember.Value.Owner.GetRawInfo().sid : -1;
        if (monsterId != 8000 && monsterId != 13096 && monsterId != 15096 && monsterId != 13049 && monsterId != 15049)
        {
            // The flag is read first, so with checkCollision false no squad slot or move order is
            // taken.
            if (AiMember.Value.checkCollision && CheckCollision())
            {
                return TaskStatus.Failure;
            }
        }

        if (CastSkill())
        {
            // CastSkill has just raised the count and reset PeriodStartTime to now, so any Period
            // above zero makes this fail right after a cast.
            if ((aiLimit != null && Times > 0 && aiLimit.ExcutedTimes >= (ulong)Times) ||(aiLimit != null && aiLimit.PeriodStartTime + Period / 1000f > Time.time))
            {
                return TaskStatus.Failure;
            }
        }

        return TaskStatus.Success;
    }

    private bool CheckCollision()
    {
        var target = AiMember.Value.Owner.GetEnemy();
        if (AiMember.Value.Owner.CanMove() && target != null)
        {
            AiMember.Value.CloseTarget = target;
            AiMember.Value.CloseTargetPos = target.GetPos();
            SameTargetSquadController.Instance.Add(AiMember.Value, target);

            // The owner is registered with the squad controller first, then asked for its
            // destination around the target.
            Vector3 closePoint = SameTargetSquadController.Instance.GetDestnation(AiMember.Value, target, true);
            Vector3 curPos = AiMember.Value.Owner.GetPos();
            // Heights are zeroed so only horizontal distance counts toward the roughly 0.1 arrival
            // threshold.
            curPos.y = 0;
            closePoint.y = 0;
            var meetEnemyDis = (closePoint - curPos).magnitude;

            if (meetEnemyDis > 0.099999994f)
            {
                var moveToTargetAction = NavigationHelper.Move(closePoint, AiMember, true, 0f);
                if (moveToTargetAction != null)
                {
                    AiMember.Value.ActionList.Add(moveToTargetAction);
                }
                base.OnUpdate();

                // True means a move was ordered, which makes OnUpdate fail while checkCollision is
                // set.
                return true;
            }
        }
        return false;
    }

    private bool CastSkill()
    {
        if (AiMember.Value.AiStatus.ShouldCastQueue.Count > 0)
        {
            // Peeks rather than dequeues, so a failed cast stays at the head and is retried on the
            // next update.
            AiSkillParameters parameters = AiMember.Value.AiStatus.ShouldCastQueue.Peek();
            if (AIHelper.CastSkill(AiMember, parameters) == TaskStatus.Success)
            {
                parameters.Reset();
                ObjectPool.Return(parameters);
                AiMember.Value.AiStatus.ShouldCastQueue.Dequeue();
                AiTaskLimit aiTaskLimit = AiMember.Value.AiStatus.TaskLimits[parameters.TaskId];
                aiTaskLimit.ExcutedTimes += 1;
                aiTaskLimit.PeriodStartTime = Time.time;
                return true;
            }
        }
        return false;
    }

    private void HandlePause()
    {
        // Events come from the pool and go back to it in OnBehaviorComplete.
        GamePauseEvent ev = ObjectPool.Get<GamePauseEvent>();
        ev.Time = Time.time;
        ev.IsPause = true;
        mPauseEvents.Add(ev);
    }

    private void HandleResume()
    {
        GamePauseEvent ev = ObjectPool.Get<GamePauseEvent>();
        ev.Time = Time.time;
        ev.IsPause = false;
        mPauseEvents.Add(ev);
    }

    // 实际的时间轴
    private float Elapsed
    {
        // 计算暂停到目前为止的总时间
        get
        {
            // Sums time outside pauses since PeriodStartTime. With a start of 10, pause at 12,
            // resume at 15 and now 20, it adds 2, then 5, giving 7.
            float pauseTime = 0;
            var aiLimit = AiMember.Value.AiStatus.GetAiTaskLimit(TaskId);
            float current = aiLimit.PeriodStartTime;
            float currentPause = current;
            float currentResume = current;

            for(int i = 0; i < mPauseEvents.Count; i++)
            {
                var ev = mPauseEvents[i];
                if(ev.IsPause)
                {
                    if(currentResume < ev.Time)
                    {
                        pauseTime += ev.Time - currentResume;
                    }

                    if (currentPause < ev.Time)
                    {
                        currentPause = ev.Time;
                    }
                }
                else
                {
                    if (currentResume < ev.Time)
                    {
                        currentResume = ev.Time;
                    }
                }
            }

            // A trailing pause with no later resume leaves currentPause ahead, so no open-ended
            // span is added.
            if(currentPause <= currentResume)
            {
                pauseTime += Time.time - currentResume;
            }
            
            return pauseTime;
        }
    }

    public override void OnBehaviorComplete()
    {
        for (int i = 0; i < mPauseEvents.Count; i++)
        {
            var ev = mPauseEvents[i];
            // Fields are reset before each event goes back to the pool, so a reused event starts
            // from fixed values.
            ev.IsPause = true;
            ev.Time = 0;
            ObjectPool.Return(ev);
        }
        mPauseEvents.Clear();
        Single<EventManager>.Instance.RemoveListener("GamePause", HandlePause);
        Single<EventManager>.Instance.RemoveListener("GameResume", HandleResume);
    }
}
