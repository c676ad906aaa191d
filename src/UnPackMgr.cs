/*
 * Decides whether split-package content must be fetched and drives that fetch, then runs the
 * caller's callback. CheckUnpackList loads a package-list asset, and a 0.1 s timer loop
 * (InitCheckList) waits for the parsed result, verifies it and builds packgeList, upkList and the
 * bundle hash map. StartCheck then scans the disk on a worker thread, and a second timer loop
 * (DownLoadMissPackage) waits for that thread's flag before checking free space. Missing UPK
 * archives are fetched before missing bundles, and each finished item advances curProgress. The
 * manager registers itself with ProcessManager, and End either reruns the check after the UPK
 * phase or finishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

using GameCore;

using ResourceLoad;

using UnityEngine;

public class UnPackMgr : Single<UnPackMgr>, IProcess
{
	/// <summary>
	/// Progress target for the current phase: upkList.Length in the UPK phase, checkList.Count in
	/// the bundle phase.
	/// </summary>
	public int maxProgress;

	public int curProgress = 0;

	private bool showProgress = false;

    /// <summary>
    /// While true, CheckUnpackList returns at once; CheckFinished sets it and SetDirty clears it.
    /// </summary>
    public bool hasChecked = false;

	private CallBack mCallback;

    private List<string> checkList = new List<string>();

	public string[] packgeList;
    public string[] upkList;

	/// <summary>
	/// Set by the asset-load callback and polled by InitCheckList, which resets it so each load is
	/// handled once.
	/// </summary>
	private bool CheckListLoaded = false;

    private string packageInfo;
    private string upkInfo;

	/// <summary>
	/// Estimated total download size in the same unit as the free space computed from Caching
	/// (bytes / 1048576). It stays 1000 until a list is parsed, and becomes 0 if the size field
	/// does not parse.
	/// </summary>
	private int totalSize = 1000;


	/// <summary>
	/// Comma-separated UPK names without extension, persisted under the PlayerPrefs key
	/// "LoadedUPKList".
	/// </summary>
	private string loadedUPKList = string.Empty;
    //生成缺失列表
	private bool genMissPackageList = false;
	private bool loadUPKFirst = false;

    /// <summary>
    /// Set when a UPK finishes so Update persists loadedUPKList during the UPK phase.
    /// </summary>
    private bool dirty = false;

	public void CheckUnpackList(CallBack cb)
	{
        // With splitting off, a finished check, or list version 0, the callback runs immediately
        // and no state changes.
        if (!Config.SplitPackage || hasChecked || Config.curPackListVersion == 0)
        {
            cb();
            Debug.Log("Config.curPackListVersion:" + Config.curPackListVersion);
			return;
		}

        Flower.Instance.Show();

		this.mCallback = cb;
		this.CheckListLoaded = false;
        string packagelistName ="PackageList_" +  Config.curPackListVersion;
        Debug.Log("packagelistName:" + packagelistName);

        string filepath = Config.FilePath + packagelistName + ".byte";

		// A missing local list file forces a full recheck.
		if (!File.Exists(filepath))
        {
            //文件被删除
            SetDirty();
		}
        // The poll loop only acts once ChackPackgeList has set CheckListLoaded.
        Single<TimerMgr>.Instance.GlobalLoop("CHECK_STATE", 0.1f, InitCheckList);
        Single<AssetHandler>.Instance.LoadAsset(packagelistName, ChackPackgeList, true);
	}

    private void ChackPackgeList(string data)
    {
        if(!string.IsNullOrEmpty(data))
        {
            // Expected layout is "upks#packages#size", e.g. "a.upk\nb.upk#ui/x_1f.bundle#350"
            // gives two UPK lines, one package and totalSize 350. Fewer than three parts keeps the
            // previous values.
            string[] strs = data.Split(new char[] { '#' });
            if (strs.Length >= 3)
            {
                upkInfo = strs[0].Trim();
                packageInfo = strs[1].Trim();
                int.TryParse(strs[2].Trim(), out totalSize);
            }
            else
            {
                Debug.LogError("package list parse error!");
            }
        }

        // Set even for empty or bad data, so InitCheckList can show the retry dialog.
        CheckListLoaded = true;
    }

    public void SetDirty()
    {
        hasChecked = false;
        Config.ForceCheckPackageList = true;
    }

	void InitCheckList()
	{
		if (!CheckListLoaded)
		{
			return;
		}

		CheckListLoaded = false;
        Single<TimerMgr>.Instance.Remove("CHECK_STATE");

        if (string.IsNullOrEmpty(packageInfo))
        {
            // An empty package list offers only a retry of the whole check with the same callback.
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("checklistgetfail"), delegate(string s) 
            {
                CheckUnpackList(mCallback);
            }, string.Empty);

            return;
        }

        // When the server supplies pack_md5, the list must pass CheckKey; otherwise it is
        // discarded, the state is marked dirty and the user can retry.
        if (!string.IsNullOrEmpty(Single<GameInfo>.Instance.versionInfo.pack_md5))
        {
            if (packageInfo == null || !Single<Utility>.Instance.CheckKey(packageInfo, Single<GameInfo>.Instance.versionInfo.pack_md5))
            {
                packageInfo = null;
                SetDirty();
                Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("checklistgetfail"), delegate(string s) 
                {
                    CheckUnpackList(mCallback);
                }, string.Empty);
                return;
            }
        }

        if (!string.IsNullOrEmpty(packageInfo))
        {
            packgeList = packageInfo.Split(new char[] { '\n' }); 
        }
        else
        {
            packgeList = new string[0];
        }

        // Maps the unhashed path to the hashed one: "ui/login_ab12.bundle" yields the name
        // "login_ab12" and the hash "_ab12", so the key "ui/login.bundle" maps to the full name.
        // Replace strips every occurrence of the hash text.
        for (int i = 0, max = packgeList.Length; i < max; ++i)
        {
            string s = Path.GetFileNameWithoutExtension(packgeList[i]);
            if (s.Contains("_"))
            {
                string hash = s.Substring(s.LastIndexOf("_"));
                Single<ResourceHandler>.Instance.HashDic[packgeList[i].Replace(hash, string.Empty)] = packgeList[i];
            }
        }

        if(!string.IsNullOrEmpty(upkInfo))
        {
            upkList = upkInfo.Split(new char[] { '\n' });
        }
        else
        {
            upkList = new string[0];
        }

        loadedUPKList = PlayerPrefs.GetString("LoadedUPKList", string.Empty);

        Debug.Log("packgeList:" + packgeList.Length);
        Debug.Log("upkList:" + upkList.Length);

		StartCheck();
	}

	void StartCheck()
	{
		// SimpleCheck always returns false, so only an empty package list with a callback set ends
		// here. Otherwise the disk scan runs.
		if (packgeList.Length == 0 || SimpleCheck())
		{
            if (mCallback != null)
            {
                mCallback();
                mCallback = null;
                return;
            }
		}

        Flower.Instance.Show();

		//生成缺失列表
		genMissPackageList = false;

        // The worker fills checkList; the timer loop reads it only after genMissPackageList turns
        // true.
        Single<ThreadMgr>.Instance.Start("LocalDataCheck", new Thread(GenMissPackageList), null);
        Single<TimerMgr>.Instance.GlobalLoop("LocalDataCheckEnd", 0.1f, DownLoadMissPackage);
	}

	void DownLoadMissPackage()
	{
		if (!genMissPackageList)
		{
			return;
		}

        Debug.Log("checkList:" + checkList.Count);

		genMissPackageList = false;
        Single<TimerMgr>.Instance.Remove("LocalDataCheckEnd");
        Flower.Instance.Hide();

		// UPKs are only considered when at least one bundle is missing.
		if (checkList.Count == 0)
		{
			CheckFinished();
		}
		else
        {
            Debug.Log("checkList.Count:" + checkList.Count);
            Debug.Log("need total space:" + totalSize);

            // If every package is missing, the recorded UPK list is cleared so all UPKs count as
            // needed again.
            if(checkList.Count == packgeList.Length)
            {
                //在线升级
                ClearUPKList();
            }

			CheckSpaceEnoughToDownLoad();
		}
	}

	void CheckSpaceEnoughToDownLoad()
	{
		int upkNum = NeedLoadUPKCount;
		loadUPKFirst = upkNum > 0;

		// The need is the missing share times totalSize, e.g. 2 of 8 UPKs with totalSize 400 gives
		// 100.
		long needSpace = 1000;

		if (loadUPKFirst)
		{
			needSpace = (long)((float)upkNum/(float)upkList.Length * totalSize);
		}
		else
		{
			needSpace = (long)((float)checkList.Count/(float)packgeList.Length * totalSize);
		}

		long freeSpace = Caching.maximumAvailableDiskSpace / 1048576;

		if (needSpace <= freeSpace)
		{
			//下载包
			if (loadUPKFirst)
			{
				curProgress = 0;
				maxProgress = upkList.Length;
                Single<UIHandler>.Instance.ShowControl("UnPackControl");

                // The downloads start 0.2 s after the control is shown. Completion is judged by
                // IsFinished once curProgress reaches maxProgress.
                Single<TimerMgr>.Instance.GlobalWait(0.2f, delegate {
                    for (int i = 0; i < upkList.Length; ++i)
                    {
                        DownLoadUPK(upkList[i]);
                    }
                });

				Single<ProcessManager>.Instance.Add(Single<UnPackMgr>.Instance);
			}
			else
			{
				curProgress = 0;
				maxProgress = checkList.Count;
                Single<UIHandler>.Instance.ShowControl("UnPackControl");


                Single<TimerMgr>.Instance.GlobalWait(0.2f, delegate
                {
                    for (int i = 0; i < checkList.Count; ++i)
                    {
                        DownLoad(checkList[i]);
                    }
                });

				Single<ProcessManager>.Instance.Add(Single<UnPackMgr>.Instance);
			}
		}
		else
		{
            // When space is short, confirming re-runs the estimate; any other answer quits the
            // game.
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, Localization.Get("spacelimit", freeSpace.ToString(), needSpace, ToString()),
			delegate(string s)
			{
				if (s == "confirm")
				{
					CheckSpaceEnoughToDownLoad();
				}
				else
				{
                    MonoSingle<GameLogical>.Instance.OnQuitGame();
				}
			}, string.Empty);
		}
	}

    /// <summary>
    /// Loads the path as given and retries by recursion on every failure, with no limit.
    /// </summary>
    private void DownLoadUpk(string tarpath)
    {
        Debug.Log("DownLoadUpk:" + tarpath);
        Single<UpkHandler>.Instance.LoadUPK(tarpath, delegate(bool suc)
        {
            if (suc)
            {
                Loaded();
                Debug.LogError("DownLoadUpktarpath:" + tarpath);
                loadedUPKList += Path.GetFileNameWithoutExtension(tarpath) + ",";
                Debug.LogError("DownLoadUpk:" + loadedUPKList);
                dirty = true;
            }
            else
            {
                DownLoadUpk(tarpath);
            }

        }, true);
    }

	/// <summary>
	/// Runs on the worker thread; each non-empty entry with no file under FilePath +
	/// "AssetBundles/" is queued, and the flag is set last.
	/// </summary>
	void GenMissPackageList()
	{
		checkList.Clear();

		for (int i = 0; i < packgeList.Length; ++i)
		{
            string filename = Config.FilePath + "AssetBundles/" + packgeList[i];

			if (!string.IsNullOrEmpty(packgeList[i]) && !File.Exists(filename))
			{
				checkList.Add(packgeList[i]);
			}
		}

		genMissPackageList = true;
	}

    void DownLoadUPK(string upk_name)
    {
        // UPKs already recorded still count toward progress, so curProgress can reach
        // upkList.Length.
        if (isLoadedUPK(upk_name))
        {
            Loaded();
            return;
        }

        // Names are fetched under "upk/"; a failure retries the same name again.
        Single<UpkHandler>.Instance.LoadUPK("upk/" +upk_name, delegate(bool suc)
        {
            if (suc)
            {
                loadedUPKList += Path.GetFileNameWithoutExtension(upk_name) + ",";
                dirty = true;
                Loaded();
            }
            else
            {
                DownLoadUPK(upk_name);
            }

        }, true);
    }

	/// <summary>
	/// Each preloaded bundle counts once on success; a failure retries it.
	/// </summary>
	void DownLoad(string bundlePath)
	{
        Debug.LogError("bundlePath" + bundlePath);
        Single<AssetBundleHandler>.Instance.PreLoadAssetBundle(bundlePath, delegate(bool suc)
        {
            if (suc)
            {
				Loaded();
            }
            else
            {
                DownLoad(bundlePath);
            }
        }, true);
	}

    public bool SimpleCheck()
    {
        return false;
    }

    public void Start()
    {
       
    }

    public void Update(float deltaTime)
    {
		if (loadUPKFirst && dirty)
        {
            SaveLoadedUPKList();
            dirty = false;
        }

        // Broadcasts the completed fraction, e.g. 3 of 12 gives 0.25.
        Single<EventManager>.Instance.SendEvent<float>("RefreshProgress", (float)curProgress/(float)maxProgress);
    }

    public void End()
    {
        Single<EventManager>.Instance.SendEvent<float>("RefreshProgress",(float)curProgress / (float)maxProgress );
        Single<ThreadMgr>.Instance.EndAll();

        // After the UPK phase, the list is saved and the scan reruns for bundles.
        // CheckSpaceEnoughToDownLoad recomputes loadUPKFirst from NeedLoadUPKCount.
        if(loadUPKFirst)
        {
            SaveLoadedUPKList();
            loadUPKFirst = false;
            StartCheck();
        }
        else
        {
            CheckFinished();
        }
    }

    public void SaveLoadedUPKList()
    {
        PlayerPrefs.SetString("LoadedUPKList", loadedUPKList);
        HosDiskSaver.GetSingle().Save(true);
    }

    public void ClearUPKList()
    {
        loadedUPKList = string.Empty;
        SaveLoadedUPKList();
    }

    public bool isLoadedUPK(string upk_name)
    {
        // Matches on the name without extension, e.g. "upk/b.upk" is found in "a,b,".
        return Array.IndexOf(loadedUPKList.Split(','), Path.GetFileNameWithoutExtension(upk_name)) >= 0;
    }

    int NeedLoadUPKCount
    {
        get
        {
            int num = 0;
            for (int i = 0, max = upkList.Length; i < max; ++i)
            {
                if(!isLoadedUPK(upkList[i]))
                {
                    num ++;
                }
            }
            return num;
        }
    }

    void CheckFinished()
    {
        hasChecked = true;
        packageInfo = null;
        // Clears the force flag, hides the progress control and runs the callback; mCallback is
        // kept.
        Config.ForceCheckPackageList = false;
		HosDiskSaver.GetSingle().Save(false);
        Single<UIHandler>.Instance.HideControl("UnPackControl");
        if (mCallback != null)
        {
            mCallback();
        }
    }

    public bool IsFinished()
    {
        return curProgress >=  maxProgress;
    }

	public void Loaded()
	{
		++curProgress;
	}
}
