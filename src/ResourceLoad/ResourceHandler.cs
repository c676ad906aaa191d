/*
 * Hands out loaded resources by path: first those registered with AddResource (downloads, stored
 * under the path with their file extension), then the engine's Resources. The callback runs before
 * LoadRes returns and gets null when nothing is found. Kept resources stay cached until UnLoadRes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ResourceLoad
{
    public class ResourceHandler : Single<ResourceHandler>
    {
        static readonly string[] sExtensions = { ".png", ".jpg" };

        Dictionary<string, Object> mResources = new Dictionary<string, Object>();

        /// <summary>
        /// Asset name without its content hash, mapped to the hashed name in the package list.
        /// </summary>
        public Dictionary<string, string> HashDic = new Dictionary<string, string>();

        public void AddResource(string path, Object res)
        {
            mResources[path] = res;
        }

        public void LoadRes(string path, ResLoadedCallBack callback, bool keep = true, bool unloadable = false)
        {
            LoadRes<Object>(path, callback, keep, unloadable);
        }

        public void LoadRes<T>(string path, ResLoadedCallBack callback, bool keep = true, bool unloadable = false) where T : Object
        {
            Object res = Find(path);
            if (res == null)
            {
                res = Resources.Load<T>(path);
                if (res != null && keep)
                {
                    mResources[path] = res;
                }
            }
            if (callback != null)
            {
                callback(res);
            }
        }

        Object Find(string path)
        {
            Object res;
            if (mResources.TryGetValue(path, out res) && res != null) return res;
            foreach (string ext in sExtensions)
            {
                if (mResources.TryGetValue(path + ext, out res) && res != null) return res;
            }
            return null;
        }

        public void UnLoadRes(string path)
        {
            Object res;
            if (mResources.TryGetValue(path, out res))
            {
                mResources.Remove(path);
                if (res != null && !(res is GameObject)) Resources.UnloadAsset(res);
            }
        }
    }
}
