/*
 * Two Process wrappers. One holds a server request and sends it when the process ends; the other
 * downloads an asset bundle and passes it to a callback at the end.
 */
using UnityEngine;
using GameCore;

public class NetworkRequestDelayProcess : Process
{
    private uint mNetProtocolId;
    private NetworkFrame.NetworkArgument mNetArgs;
    private NetworkFrame.NetworkCallback mNetCallback;
    private NetworkFrame.NetworkErrorCallback mNetErrorCallback;

    public NetworkRequestDelayProcess(uint protocolId, NetworkFrame.NetworkArgument args, NetworkFrame.NetworkCallback callback, NetworkFrame.NetworkErrorCallback errorCallback = null)
    {
        mNetProtocolId = protocolId;
        mNetArgs = args;
        mNetCallback = callback;
        mNetErrorCallback = errorCallback;
    }

    public void SetArgument(string key, string val)
    {
        mNetArgs.AddOrSetParam(key, val);
    }

    /// <summary>
    /// IsFinished waits until more than this many seconds have elapsed before the request can go
    /// out; ResetElapsed starts the wait over.
    /// </summary>
    public void SetTimeout(float duration)
    {
        mTimeout = duration;
    }
    public void ResetElapsed()
    {
        mElapsed = 0;
    }

    public override bool IsFinished()
    {
        return base.IsFinished() && mElapsed > mTimeout;
    }
    
    public override void End()
    {
        base.End();

        // The error callback is passed on only when one was given.
        if (mNetErrorCallback == null)
        {
            NetworkFrame.NetworkHandler.Instance.Request(mNetProtocolId, mNetArgs, mNetCallback);
        }
        else
        {
            NetworkFrame.NetworkHandler.Instance.Request(mNetProtocolId, mNetArgs, mNetCallback, mNetErrorCallback);
        }
    }
}

public class WWWProcess : Process
{
    private string mUrl;
    private ResourceLoad.ResLoadedCallBack mCallback;
    private WWW mWww;

    public WWWProcess(string url, ResourceLoad.ResLoadedCallBack callback)
    {
        mUrl = url;
        mCallback = callback;
        // The download starts in the constructor, not in Start.
        mWww = new WWW(url);
    }

    public override bool IsFinished()
    {
        return base.IsFinished() && mWww.isDone;
    }

    public override void End()
    {
        base.End();
        // The callback receives the asset bundle held by the download.
        try
        {
            mCallback(mWww.assetBundle);
        }
        finally
        {
            mWww.Dispose();
        }
    }
}
