/*
 * Instances of prefabs loaded by path. LoadPrefab keeps one instance per path and hands it to the
 * callback before returning; GetPrefab returns that instance. Pop and Push lend pooled instances
 * of a path and take them back.
 */
using System.Collections.Generic;
using UnityEngine;
using GameCore;

namespace ResourceLoad
{
    public class PrefabHandler : Single<PrefabHandler>
    {
        /// <summary>
        /// One instance per path, made by LoadPrefab and read by GetPrefab; a destroyed instance
        /// compares equal to null and is made again.
        /// </summary>
        Dictionary<string, GameObject> mInstances = new Dictionary<string, GameObject>();
        /// <summary>
        /// Inactive instances per path, filled by Push and drained by Pop.
        /// </summary>
        Dictionary<string, Stack<GameObject>> mPools = new Dictionary<string, Stack<GameObject>>();
        /// <summary>
        /// Path each pooled instance was made from; Push ignores objects not found here, so only
        /// instances made by Pop can go into a pool.
        /// </summary>
        Dictionary<GameObject, string> mPaths = new Dictionary<GameObject, string>();

        GameObject Create(string path)
        {
            GameObject go = null;
            // LoadRes calls back before it returns, so go is already set when it is returned; keep
            // is true, so the resource stays cached.
            Single<ResourceHandler>.Instance.LoadRes(path, (res) =>
            {
                if (res != null) go = Object.Instantiate(res) as GameObject;
            }, true);
            return go;
        }

        public void LoadPrefab(string path, GameObjectCallBack callback)
        {
            GameObject go;
            if (!mInstances.TryGetValue(path, out go) || go == null)
            {
                // A failed load stores null, so the next call for that path tries again.
                go = Create(path);
                mInstances[path] = go;
            }
            if (go != null && callback != null)
            {
                callback(go);
            }
        }

        public GameObject GetPrefab(string path)
        {
            GameObject go;
            return mInstances.TryGetValue(path, out go) ? go : null;
        }

        public GameObject Pop(string path)
        {
            Stack<GameObject> pool;
            GameObject go = null;
            // Skips pooled entries destroyed while they waited, which read as null.
            if (mPools.TryGetValue(path, out pool))
            {
                while (go == null && pool.Count > 0) go = pool.Pop();
            }
            if (go == null)
            {
                go = Create(path);
                // Nothing is recorded when the load fails, and the caller gets null.
                if (go == null) return null;
                mPaths[go] = path;
            }
            go.SetActive(true);
            return go;
        }

        public void Push(GameObject go)
        {
            string path;
            if (go == null || !mPaths.TryGetValue(go, out path))
            {
                return;
            }
            // Deactivated before pooling; Pop activates it again when it lends it out.
            go.SetActive(false);
            Stack<GameObject> pool;
            // A path's pool is made on the first Push for that path.
            if (!mPools.TryGetValue(path, out pool))
            {
                pool = new Stack<GameObject>();
                mPools[path] = pool;
            }
            pool.Push(go);
        }
    }
}
