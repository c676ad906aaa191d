/*
 * Runs downloads from the resource server by path: Request starts one (a path already on its way
 * is not asked for again), Loaded tells when it is over, with or without error, and Fetch takes
 * the finished unit away. Load does all three and hands the finished unit to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace StreamLoad
{
    public class DownLoader : Single<DownLoader>
    {
        Dictionary<string, DownLoadUnit> mUnits = new Dictionary<string, DownLoadUnit>();

        public void Request(string path, ResourceType type, int version, ThreadPriority priority = ThreadPriority.Normal, bool noticeError = false)
        {
            if (!mUnits.ContainsKey(path))
            {
                mUnits[path] = new DownLoadUnit(new DownLoadUnitReq(path, type, version, noticeError));
            }
        }

        public bool Loaded(string path)
        {
            DownLoadUnit unit;
            return mUnits.TryGetValue(path, out unit) && unit.GetWWW().isDone;
        }

        public void Load(string path, ResourceType type, int version, bool noticeError, Action<DownLoadUnit> onLoaded)
        {
            Request(path, type, version, ThreadPriority.Normal, noticeError);
            CoroutineService.Start(Wait(path, onLoaded));
        }

        IEnumerator Wait(string path, Action<DownLoadUnit> onLoaded)
        {
            while (!Loaded(path))
            {
                yield return null;
            }
            DownLoadUnit unit = Fetch(path);
            if (unit.GetWWW().error != null)
            {
                Debug.LogWarning(unit.GetWWW().error + "  " + unit.GetUrl());
            }
            onLoaded(unit);
            unit.ReleaseRes();
        }

        public DownLoadUnit Fetch(string path)
        {
            DownLoadUnit unit;
            if (mUnits.TryGetValue(path, out unit))
            {
                mUnits.Remove(path);
            }
            return unit;
        }
    }
}
