/*
 * Runs the added processes once a frame from GameLogical: a process is started when it is added,
 * updated each frame with the frame time, and ended and dropped once it reports finished. Adding
 * a process that is already running does nothing; AddAndForceStart starts it again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProcessManager : Single<ProcessManager>
{
    List<IProcess> mProcesses = new List<IProcess>();

    public void Add(IProcess process)
    {
        if (process == null || mProcesses.Contains(process))
        {
            return;
        }
        mProcesses.Add(process);
        process.Start();
    }

    public void AddAndForceStart(IProcess process)
    {
        mProcesses.Remove(process);
        Add(process);
    }

    public void Remove(IProcess process)
    {
        mProcesses.Remove(process);
    }

    public void Update()
    {
        float deltaTime = Time.deltaTime;
        foreach (IProcess process in mProcesses.ToArray())
        {
            if (!mProcesses.Contains(process))
            {
                continue;
            }
            process.Update(deltaTime);
            if (mProcesses.Contains(process) && process.IsFinished())
            {
                mProcesses.Remove(process);
                process.End();
            }
        }
    }
}
