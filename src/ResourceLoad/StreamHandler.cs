/*
 * Loads a streamed asset bundle for a path, answering at once when a local file loads, otherwise
 * requesting a download and registering for per-frame polling. Update checks each pending path,
 * hands successful downloads and their callback to the result fetcher, reports failures only when
 * asked, and drops the entry; the handler is finished once no callbacks wait.
 */
using UnityEngine;
using GameCore;
using StreamLoad;
using System.Collections.Generic;

namespace ResourceLoad
{
    public class StreamHandler : Single<StreamHandler>,IProcess
    {
        List<string> keys = new List<string>();
        /// <summary>
        /// Pending callbacks by path; a repeat request for the same path replaces the earlier
        /// callback, so only the latest caller is answered.
        /// </summary>
        Dictionary<string, StreamLoadedCallBack> mCallBackTable = new Dictionary<string, StreamLoadedCallBack>();
        /// <summary>
        /// Bundles loaded from local files, kept so a repeat request for the same file reuses them.
        /// </summary>
        Dictionary<string, AssetBundle> mLocalBundles = new Dictionary<string, AssetBundle>();

        public void LoadStreamAsset(string path,StreamLoadedCallBack resLoaded)
        {
            LoadStreamAsset(path, resLoaded, false, true);
        }

        public void LoadStreamAsset(string path, StreamLoadedCallBack resLoaded,bool noticeError)
        {
            LoadStreamAsset(path, resLoaded, noticeError, true);
        }

        /// <summary>
        /// For example, path "ui/main" is looked up as Config.FilePath + "ui/main.unity3d"; a null
        /// or empty path returns without any callback.
        /// </summary>
        public void LoadStreamAsset(string path, StreamLoadedCallBack resLoaded, bool noticeError, bool compress)
        {
            if (string.IsNullOrEmpty(path))
                return;

            string file = Config.FilePath + path + ".unity3d";
            if (System.IO.File.Exists(file))
            {
                AssetBundle myLoadedAssetBundle;
                if (!mLocalBundles.TryGetValue(file, out myLoadedAssetBundle) || myLoadedAssetBundle == null)
                {
                    myLoadedAssetBundle = AssetBundle.LoadFromFile(file);
                    if (myLoadedAssetBundle != null)
                        mLocalBundles[file] = myLoadedAssetBundle;
                }
                if (myLoadedAssetBundle != null)
                {
                    if (resLoaded != null)
                        resLoaded(true);
                    return;
                }
            }

            // A path already waiting is not requested again; only its callback is updated.
            if (!mCallBackTable.ContainsKey(path))
            {
                var version=Config.VersionCode;
                DownLoader.Instance.Request(path, ResourceType.RT_STREAM, version, ThreadPriority.Normal, noticeError);
            }
            if (resLoaded != null)
                mCallBackTable[path] = resLoaded;

            // Registering lets Update run each frame until IsFinished sees an empty table.
            Single<ProcessManager>.Instance.Add(Single<StreamHandler>.Instance);
            return;
        }

        public void Release(bool strong = false)
        {
        }

        public void Clear()
        {
            mCallBackTable.Clear();
        }

        public void Reset()
        {
        }

        public void Start()
        {
        }

        public void End(){
        }

        public bool IsFinished()
        {
            return mCallBackTable.Count == 0;
        }

        public void Update(float deltaTime)
        {
            if(mCallBackTable.Count > 0)
            {
                // Keys are copied first because removing entries while enumerating the dictionary
                // would throw.
                keys.Clear();
                foreach (string key in mCallBackTable.Keys)
                {
                    keys.Add(key);
                }

                foreach (string key in keys)
                {
                    // Skips keys removed earlier in this pass.
                    if (!mCallBackTable.ContainsKey(key))
                        continue;

                    StreamLoadedCallBack resCB = mCallBackTable[key];

                    if (DownLoader.Instance.Loaded(key))
                    {
                        DownLoadUnit res = DownLoader.Instance.Fetch(key);
                        if (res != null)
                        {
                            if (res.GetWWW().error == null)
                            {
                                DownLoadResultFetcher.Instance.WriteStreamAssetbundle(res, key,resCB);
                            }
                            else
                            {
                                // A failed download calls back false only if the request set
                                // noticeError; otherwise the entry is dropped silently.
                                if (res.mReq.noticeError)
                                    resCB(false);
                            }
                            res.ReleaseRes();
                        }
                        mCallBackTable.Remove(key);
                    }
                }
            }
        }




    }
}
