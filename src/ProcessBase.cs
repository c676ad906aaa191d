/*
 * A unit of timed work run by ProcessManager: Start once, Update every frame with the frame time
 * (counted in mElapsed), End when IsFinished turns true: at once, or once the isFinished test holds
 * or mTimeout seconds have passed when it is given. End hands Data to onFinished and queues
 * NextProcess, so processes can be chained.
 */
public class Process : IProcess
{
    public delegate void OnFinished(object data);

    protected float mElapsed;
    public float mTimeout;

    public System.Func<bool> isFinished;

    public object Data;
    public OnFinished onStart;
    public OnFinished onFinished;
    public Process NextProcess;

    public virtual void Start()
    {
        mElapsed = 0;
        if (onStart != null)
        {
            onStart(Data);
        }
    }

    public virtual void Update(float deltaTime)
    {
        mElapsed += deltaTime;
    }

    public virtual void End()
    {
        if (onFinished != null)
        {
            onFinished(Data);
        }
        if (NextProcess != null)
        {
            Single<ProcessManager>.Instance.Add(NextProcess);
        }
    }

    public virtual bool IsFinished()
    {
        if (isFinished != null)
        {
            return isFinished() || (mTimeout > 0 && mElapsed > mTimeout);
        }
        return true;
    }
}
