/*
 * Timers ticked once a frame from GameLogical. Wait runs a callback once after a delay, Loop runs
 * it every interval until removed. A key names a timer so that Has and Remove can find it, and a
 * new timer under a key replaces the old one. Clear, called when the game resets, drops the plain
 * timers; Global timers survive it, and Static ones also survive it and count real time, so they
 * keep running while the game time is stopped. A timer set by an object of the engine, such as a page,
 * ends with it: once that object is destroyed, the timer is dropped unrun.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCore
{
    public class TimerMgr : Single<TimerMgr>
    {
        class Timer
        {
            public string key;
            public float interval;
            public float left;
            public bool loop;
            public bool global;
            public bool realTime;
            public TimerCallback callback;
        }

        List<Timer> mTimers = new List<Timer>();
        int mAnonymous = 0;

        void Add(string key, float time, TimerCallback callback, bool loop, bool global, bool realTime)
        {
            if (key == null) key = "__timer" + (mAnonymous++);
            Remove(key);
            mTimers.Add(new Timer { key = key, interval = time, left = time, loop = loop, global = global, realTime = realTime, callback = callback });
        }

        public void Wait(float time, TimerCallback callback) { Add(null, time, callback, false, false, false); }

        public void Wait(string key, float time, TimerCallback callback) { Add(key, time, callback, false, false, false); }

        public void GlobalWait(float time, TimerCallback callback) { Add(null, time, callback, false, true, false); }

        public void GlobalWait(string key, float time, TimerCallback callback) { Add(key, time, callback, false, true, false); }

        public void StaticWait(float time, TimerCallback callback) { Add(null, time, callback, false, true, true); }

        public void StaticWait(string key, float time, TimerCallback callback) { Add(key, time, callback, false, true, true); }

        public void Loop(string key, float interval, TimerCallback callback) { Add(key, interval, callback, true, false, false); }

        public void GlobalLoop(string key, float interval, TimerCallback callback) { Add(key, interval, callback, true, true, false); }

        public bool Has(string key)
        {
            return mTimers.Exists(t => t.key == key);
        }

        public void Remove(string key)
        {
            mTimers.RemoveAll(t => t.key == key);
        }

        public void Clear()
        {
            mTimers.RemoveAll(t => !t.global);
        }

        public void Update(float deltaTime)
        {
            float realDelta = Time.unscaledDeltaTime;
            foreach (Timer t in mTimers.ToArray())
            {
                if (!mTimers.Contains(t)) continue;
                Object owner = t.callback == null ? null : t.callback.Target as Object;
                if (!ReferenceEquals(owner, null) && owner == null) { mTimers.Remove(t); continue; }
                t.left -= t.realTime ? realDelta : deltaTime;
                if (t.left > 0) continue;
                if (t.loop) t.left += Mathf.Max(t.interval, 0.0001f);
                else mTimers.Remove(t);
                if (t.callback != null) t.callback();
            }
        }
    }
}
