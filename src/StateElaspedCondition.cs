/*
 * Behaviour-tree condition that succeeds once the time spent in the current AI state, minus paused
 * time, exceeds Period milliseconds. It records game pause and resume events as pooled
 * GamePauseEvent objects and rebuilds the unpaused time from them on each check.
 * OnBehaviorComplete returns the events to the pool and unsubscribes.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using GameCore;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class StateElapsedCondition : ParameterizedConditional
{
	public int Period;

	public override void OnAwake()
	{
		Single<EventManager>.Instance.AddListener("GamePause", HandlePause);
		Single<EventManager>.Instance.AddListener("GameResume", HandleResume);
	}

	public override TaskStatus OnUpdate()
	{
		if (Parameters.Count > 0)
		{
			Period = Parameters [0];
		}
		AiStatus status = AiMember.Value.AiStatus;
		// Period is in milliseconds: 1500 means success once more than 1.5 unpaused seconds have
		// passed.
		if (Period * 0.001f < Elapsed)
		{
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}

	private List<GamePauseEvent> mPauseEvents = new List<GamePauseEvent>();

	private void HandlePause()
	{
		GamePauseEvent evt = ObjectPool.Get<GamePauseEvent>();
		evt.Time = Time.time;
		evt.IsPause = true;
		mPauseEvents.Add(evt);
	}

	private void HandleResume()
	{
		GamePauseEvent evt = ObjectPool.Get<GamePauseEvent>();
		evt.Time = Time.time;
		evt.IsPause = false;
		mPauseEvents.Add(evt);
	}

	/// <summary>
	/// Running time is summed from StateInitTime, and paused spans are skipped. Example: state
	/// start 10, pause at 15, resume at 18, now 20 gives 5 + 2 = 7 seconds.
	/// </summary>
	private float Elapsed
	{
		get
		{
			float elapsed = 0f;
			float startTime = AiMember.Value.AiStatus.StateInitTime;
			float breakTime = startTime;
			float latestResumeTime = startTime;

			for (int i = 0; i < mPauseEvents.Count; ++i)
			{
				GamePauseEvent evt = mPauseEvents[i];
				if (evt.IsPause)
				{
					// Only the running span since the latest resume is added; events from before
					// the state began add nothing, because latestResumeTime starts at the state's
					// start time.
					if (latestResumeTime < evt.Time)
					{
						elapsed += evt.Time - latestResumeTime;
					}
					if (breakTime < evt.Time)
					{
						breakTime = evt.Time;
					}
				}
				else
				{
					if (latestResumeTime < evt.Time)
					{
						latestResumeTime = evt.Time;
					}
				}
			}

			// If the last pause came after the last resume, the game is still paused and no
			// current span is added.
			if (breakTime <= latestResumeTime)
			{
				elapsed += Time.time - latestResumeTime;
			}
			return elapsed;
		}
	}

	public override void OnBehaviorComplete()
	{
		// Each event is reset before it goes back to the pool, so the next user gets default
		// values.
		for (int i = 0; i < mPauseEvents.Count; ++i)
		{
			GamePauseEvent evt = mPauseEvents[i];
			evt.IsPause = true;
			evt.Time = 0f;
			ObjectPool.Return(evt);
		}
		mPauseEvents.Clear();
		Single<EventManager>.Instance.RemoveListener("GamePause", HandlePause);
		Single<EventManager>.Instance.RemoveListener("GameResume", HandleResume);
	}
}

/// <summary>
/// Pooled record of one pause or resume and the time it happened.
/// </summary>
public class GamePauseEvent
{
	public float Time;
	public bool IsPause = true;
}
