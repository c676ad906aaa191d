/*
 * Only waits: it finishes once elapsed time passes the timeout, which is one second unless another
 * duration is given.
 */
using UnityEngine;

public class WaitProcess : Process
{
    public WaitProcess()
	{
		SetTimeout(1.0f);
	}

	public WaitProcess(float duration)
	{
		SetTimeout(duration);
	}

	public override bool IsFinished()
	{
		return base.IsFinished()
			&& mElapsed > mTimeout;
	}

    public void SetTimeout(float duration)
    {
        mTimeout = duration;
    }
    public void ResetElapsed()
    {
        mElapsed = 0;
    }
}
