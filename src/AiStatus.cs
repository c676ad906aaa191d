/*
 * Keeps per-character AI state between updates. AiStatus records the current state id and, for
 * each state, the Time.time it was last entered. It also holds a queue of pending skill casts
 * described by AiSkillParameters, and lazily creates one AiTaskLimit per task id. Change state
 * through ChageState so that StateInitTime stays in step with StateId.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AiSkillParameters
{
    //整形技能ID
    public int SkillId;
    //整形技能等级
    public int SkillLevel;
    //技能符文
    public int RuneId;
    //是否应该选取目标
    public bool ShouldAimTarget;
    //是否应该释放技能
    public bool ShouldCast;
    //技能来源id
    public int TaskId;
    //技能优先级
    public int RPS;
    //体力检查
    public bool CheckRes = true;
    public AiSkillParameters()
    {
    }

    /// <summary>
    /// Reset only restores CheckRes to true; all other fields keep their current values.
    /// </summary>
    public void Reset()
    {
        CheckRes = true;
    }
}
public class AiStatus
{
    //释放的技能
    public AiSkillParameters DelaySkillParameters;
    public bool BeInstance;
    //状态id
    public int StateId;
    public float MoveToTarget;
    public float TempMoveToTarget;
    //持续多久后唤醒
    public float AwakeUpTime;
    //上次更新是时间
    public float LastUpdateTime;
    //上次延迟更新的时间
    public float LastDelayUpdateTime;
    //技能释放队列
    public Queue<AiSkillParameters> ShouldCastQueue = new Queue<AiSkillParameters>();
    //状态初始化时间
    public Dictionary<int, float> StateInitTimeMap = new Dictionary<int, float> { };
    //时间限制
    public float LimitTime = -1f;
    //技能释放延迟
    public float SkillDelayCountdown = 0.5f;
    //技能限制
    private Dictionary<int, AiTaskLimit> mTaksLimits = new Dictionary<int, AiTaskLimit>();

    public Dictionary<int, AiTaskLimit> TaskLimits
    {
        get { return mTaksLimits; }
    }

    public AiTaskLimit GetAiTaskLimit(int taskId)
    {
        // The limit is created on the first request, so each task id always maps to the same
        // instance and the lookup never returns null.
        if (!mTaksLimits.ContainsKey(taskId))
        {
            mTaksLimits.Add(taskId, new AiTaskLimit());
        }
        return mTaksLimits[taskId];
    }

    public float StateInitTime
    {
        // Returns 0 for a state never entered through ChageState, for example when StateId was
        // assigned directly.
        get { return StateInitTimeMap.ContainsKey(StateId) ? StateInitTimeMap[StateId] : 0f; }
    }

    //改变状态
    public void ChageState(int stateId)
    {
        StateId = stateId;
        if (!StateInitTimeMap.ContainsKey(stateId))
        {
            StateInitTimeMap.Add(stateId, 0f);
        }

        // The time is overwritten on every call, even when re-entering the same state, so
        // StateInitTime counts from the latest change.
        StateInitTimeMap[stateId] = Time.time;
    }
}
public class AiTaskLimit
{
    //任务Id
    public int TaskId;
    //状态Id
    public int StateId;
    public float MoveToTarget;
    //激活情况
    public bool IsActive;
    //执行次数
    public ulong ExcutedTimes;
    //路径
    public List<Vector3> PathPoints = new List<Vector3>();
    //随机目标点
    public Vector3 RandomNextPoint;
    //巡逻路线
    public int RouteIndex;
    //伤害计数
    public DamagePerPeriodChecker DamageChecker;
    public float PeriodStartTime = float.MinValue;
    //事件接收状态
    public bool EventReceived;
    //伤害事件接收状态
    public bool DamageEventReceived;
    public AiTaskLimit()
    {

    }
}
