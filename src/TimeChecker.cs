using System;
using UnityEngine;
using GameCore;

/// <summary>
/// Watches a fight for a sped-up game clock: at the end the time the game counted since the start
/// is set against the wall clock, and a game clock more than Tolerance ahead reports TimeInvalid.
/// </summary>
public class TimeChecker : Single<TimeChecker>
{
    public const float Tolerance = 1.2f;
    private float mGameStart = -1f;
    private DateTime mWallStart;

    public void StartCheck()
    {
        mGameStart = Time.realtimeSinceStartup;
        mWallStart = DateTime.UtcNow;
    }

    public void EndCheck()
    {
        if (mGameStart < 0f)
        {
            return;
        }
        float game = Time.realtimeSinceStartup - mGameStart;
        double wall = (DateTime.UtcNow - mWallStart).TotalSeconds;
        mGameStart = -1f;
        if (game > wall * Tolerance + 1.0)
        {
            Single<EventManager>.Instance.SendEvent<string>("TimeInvalid", "time");
        }
    }
}
