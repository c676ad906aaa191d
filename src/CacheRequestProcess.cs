/*
 * Batches repeated requests: AddNewRequest runs the supplied check, counts the request in the base
 * process's Data and restarts the timeout, so the batch completes through the base End only after
 * a quiet timeout or a CommitRequest. PressRequestProcess feeds the same batch from a held button,
 * adding requests in Update at a widening interval and committing on release.
 */
using System;
using UnityEngine;
using GameCore;

/// <summary>
/// 累积的请求，支持超时后发送。
/// </summary>
public class CacheRequestProcess : WaitProcess
{
    /// <summary>
    /// The count lives in the base Data object, so Data must hold a boxed int; the constructor sets
    /// it to 0 before any read.
    /// </summary>
    protected int mTimes
    {
        set
        {
            Data = value;
        }
        get
        {
            return (int)Data;
        }
    }
    Func<string, bool> mRequestAction;
    public CacheRequestProcess(Func<string, bool> requestAction, OnFinished endCallback = null, float timeout = 1)
        : base(timeout)
    {
        Data = 0;
        mTimeout = timeout;
        mRequestAction = requestAction;
        onFinished = endCallback;
    }
    /// <summary>
    /// 添加新的请求
    /// </summary>
    public virtual bool AddNewRequest(string parameters = null)
    {
        bool result = true;
        if (mRequestAction != null)
            result = mRequestAction.Invoke(parameters);
        // A rejected request ends the batch; End completes it only if earlier requests were
        // counted, so a rejection of the first request finishes nothing.
        if (!result)
        {
            End();
            Debug.LogWarningFormat("Times false: {0}", mTimes.ToString());
            return false;
        }
        mTimes++;

        ResetElapsed();  //超时计算归零

        Debug.LogWarningFormat("Times : {0}", mTimes.ToString());

        return result;
    }

    public int GetRequestCount()
    {
        return mTimes;
    }
    /// <summary>
    /// 重置超时计时和次数
    /// </summary>
    public void Reset()
    {
        mTimes = 0;
        ResetElapsed();
    }
    /// <summary>
    /// 立即发送请求
    /// </summary>
    public void CommitRequest()
    {
        if (!IsFinished())
            End();
    }

    public override void End()
    {
        // With no counted request the base End, and so onFinished, is skipped.
        if (mTimes > 0)
        {
            base.End();
        }
        mTimes = 0;
        mElapsed = float.MaxValue;//故意让下次检测不超时
    }
}

public class PressRequestProcess : CacheRequestProcess
{
    bool mIsPressed;
    float mLastRequestTime;
    float MinInterval = .2f;
    public PressRequestProcess(Func<string, bool> requestAction, OnFinished endCallback = null, float timeout = 1)
        : base(requestAction, endCallback, timeout)
    {
    }
    public void OnPress(bool press)
    {
        if (press)
        {
            mLastRequestTime = Time.time;
            // Holding disables the timeout so the batch cannot complete mid-press; release sets it
            // to zero and commits at once.
            mTimeout = float.MaxValue;
        }
        else
        {
            mTimeout = 0;
            End();
        }
        mIsPressed = press;
    }
    public override void Update(float deltaTime)
    {
        base.Update(deltaTime);
        if (!IsFinished() && mIsPressed)
        {
            float curInterval = Time.time - mLastRequestTime;
            if (curInterval > CurInterval())
            {
                AddNewRequest(null);
                mLastRequestTime = Time.time;
            }
        }
    }

    float CurInterval()
    {
        // The gap before the next automatic request grows with the count toward 1 second: counts 0
        // or 1 give 0, raised to 0.2; 2 gives 0.5; 4 gives 0.75.
        float result = 1 - 1f / Mathf.Max(1, mTimes);
        return result > MinInterval ? result : MinInterval;
    }

    public override void End()
    {
        base.End();
        mIsPressed = false;
    }
}
