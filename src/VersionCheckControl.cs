/*
 * Fetches a version description over the network when shown, animates a waiting label, and decides
 * whether the game may go on. Update polls the WWW request and passes its text to Loaded, which
 * parses it into GameInfo.versionInfo or hands the retry to TryDoIt; CheckInPlatform then picks
 * the entry for this server branch, copies its versions into Config and runs checkVersion. Only
 * when the check passes is the control hidden and VersionValid sent with true.
 */
using GameCore;
using UnityEngine;

public class VersionCheckControl : View
{
    public UILabel versionLbl;
    private float t;
    private int index;
    public GameObject offset;

    public void OnEnable()
    {

        offset.SetActive(false);
        // The panel appears only after two seconds; the named timer is removed in OnDisable so it
        // does not fire after the control is hidden.
        Single<TimerMgr>.Instance.StaticWait("VersionCheckShowEvent", 2f, delegate
		{
		    offset.SetActive(true);
		});
        LoadVersionInfo();
    }

    private void Update()
    {
        t += Time.deltaTime;
        if (t >= 0.8f)
        {
            // Cycles zero to three trailing dots every 0.8 seconds: index 1 gives one dot, 3 gives
            // three, 4 gives none.
            index++;
            int times = index%4;
            int count = 0;
            string val = Localization.Get("VersionCheck");
            while (count++ < times)
            {
                val += ".";
            }
            versionLbl.text = val;
            t = 0f;
        }
        if (mWWWW != null)
        {
            // On error Loaded gets no text, which sends it down the retry path.
            if (mWWWW.error != null)
            {
                mWWWW.Dispose();
                mWWWW = null;
                Loaded();
                return;
            }
            if (mWWWW.isDone)
            {
                string text = mWWWW.text;
                mWWWW.Dispose();
                mWWWW = null;
                Loaded(text);
            }
        }
    }

    private void OnDisable()
    {
        Single<TimerMgr>.Instance.Remove("VersionCheckShowEvent");
    }

    private void checkVersion(StaticDataVesoinUnitInfo info, CallBack cb)
    {
        // force 0, or a current version equal to the branch's game version, lets the game
        // continue; 2 forces an update and 1 offers it. Any other value runs no callback, so the
        // control stays shown.
        int type = info.force;
        if (Config.VersionCode == Config.curGameVersion || type == 0)
        {
            cb();
        }
        else if (type == 2)
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty,
                Localization.Get("NewVersion"), delegate(string m)
                {
                    if (!string.IsNullOrEmpty(info.url))
                    {
                        if (!info.url.Contains("://"))
                        {
                            info.url = "http://" + info.url;
                        }
                        Application.OpenURL(info.url);
                    }
                    Functions.ForceQuitGame();
                });
        }
        else if (type == 1)
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty,
                Localization.Get("NewVersion"), delegate(string msg)
                {
                    // Only the confirm result updates and quits; any other answer continues as if
                    // no update were needed.
                    if (msg.Equals("confirm"))
                    {
                        if (!string.IsNullOrEmpty(info.url))
                        {
                            if (!info.url.Contains("://"))
                            {
                                info.url = "http://" + info.url;
                            }
                            Application.OpenURL(info.url);
                        }
                        Functions.ForceQuitGame();
                    }
                    else
                    {
                        cb();
                    }
                });
        }
    }

	private void CheckInPlatform()
	{
        // An empty list shows an error dialog and quits.
        if (Single<GameInfo>.Instance.versionInfo.coll.Count > 0)
		{
			int m_index = 0;
            for (int i = 0; i < Single<GameInfo>.Instance.versionInfo.coll.Count; i++)
			{
				// Falls back to the first entry when no head matches ServerBranch.
				if (Config.ServerBranch.Equals(Single<GameInfo>.Instance.versionInfo.coll[i].head))
				{
					m_index = i;
					break;
				}
			}
			StaticDataVesoinUnitInfo info = Single<GameInfo>.Instance.versionInfo.coll [m_index];
			GameCore.Config.curGameVersion = info.gver;
			GameCore.Config.curDataVersion = info.ver;
			GameCore.Config.size = info.size;
			GameCore.Config.curHotFixVersion = info.hotver;
			GameCore.Config.curPackListVersion = info.packver;
			Config.ClearOldLocalDataWithCheck();
            Single<ThreadMgr>.Instance.disableThread = Single<GameInfo>.Instance.versionInfo.disableThread > 0;
			checkVersion(info, delegate
			{
                Single<UIHandler>.Instance.HideControl("VersionCheckControl");
			    Single<EventManager>.Instance.SendEvent<bool>("VersionValid", true);
			});
		}
		else
		{
			Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, StaticDataMgr.GetStr("affcode_error"), delegate(string b)
			{
				Functions.ForceQuitGame();
			});
		}
	}

    private void Loaded(string msg = null)
    {
        if (msg != null)
        {
            // A successful download resets the retry count, even if parsing then fails.
            try_count = 0;
            try
            {
                Single<GameInfo>.Instance.versionInfo = ValneLix.JsonMapper.Instance.ToObject<StaticDataVesoinInfo>(msg);
            }
            catch (System.Exception)
            {
                Single<GameInfo>.Instance.versionInfo = null;
            }
            if (Single<GameInfo>.Instance.versionInfo != null)
            {
                CheckInPlatform();
                return;
            }
        }
        // Reached on download errors, unparsable JSON or a null result.
        Single<Utility>.Instance.TryDoIt(LoadVersionInfo, Localization.Get("VerFetchError"), ref try_count, false);
    }

    int try_count = 0;
    WWW mWWWW;

    private void LoadVersionInfo()
    {
        // The local Unix time added as ?v= makes each request URL distinct.
        double time = Utility.ConvertToUnixTimestamp(System.DateTime.Now);
        Debug.Log("mWWW.url: " + StreamLoad.DownLoadUrl.ResBaseURL + "/" + Single<GameInfo>.Instance.vertion_txt + "?v=" + time);
        mWWWW = new WWW(StreamLoad.DownLoadUrl.ResBaseURL + "/" + Single<GameInfo>.Instance.vertion_txt + "?v=" + time);
    }
}
