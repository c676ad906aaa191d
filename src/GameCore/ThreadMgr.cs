/*
 * Keeps the worker threads the game starts by name. Start runs a thread under a name, ending any
 * thread already under it; End and EndAll forget them, interrupting those still running.
 */
using System.Collections.Generic;
using System.Threading;

namespace GameCore
{
    public class ThreadMgr : Single<ThreadMgr>
    {
        /// <summary>
        /// Set from the version info; callers then do the work on the main thread instead.
        /// </summary>
        public bool disableThread = false;

        Dictionary<string, Thread> mThreads = new Dictionary<string, Thread>();

        public void Start(string name, Thread thread, CallBack onStarted)
        {
            End(name);
            lock (mThreads)
            {
                mThreads[name] = thread;
            }
            thread.IsBackground = true;
            thread.Start();
            if (onStarted != null)
            {
                onStarted();
            }
        }

        public void End(string name)
        {
            Thread thread;
            lock (mThreads)
            {
                if (!mThreads.TryGetValue(name, out thread)) return;
                mThreads.Remove(name);
            }
            if (thread.IsAlive && thread != Thread.CurrentThread)
            {
                thread.Interrupt();
            }
        }

        public void EndAll()
        {
            List<string> names;
            lock (mThreads)
            {
                names = new List<string>(mThreads.Keys);
            }
            foreach (string name in names)
            {
                End(name);
            }
        }
    }
}
