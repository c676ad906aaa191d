/*
 * Holds the client's global settings as static members of Config, mostly read from and written to
 * PlayerPrefs, with region and environment taken from the game manifest. Region and environment
 * decide which login and resource hosts NetworkInitializer and DownLoadUrl receive, and a retry
 * count moves resource downloads onto fallback hosts. The graphics preset SettingState drives
 * Quality, LOWFPS and Hdr, whose setters resize the screen, change the quality level, shader LOD,
 * frame rate and the camera bloom, so assigning any of them has side effects beyond storage.
 * CommonSet is the startup entry that applies URLs and frame rate. DyMarketViewGroup shows one
 * child node per market item.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using ResourceLoad;
using NetworkFrame;
using StreamLoad;

namespace GameCore
{
    public class Config
    {
        /// <summary>
        /// Width caps in pixels for the HIGH, MIDDLE and LOW presets; the Quality setter takes the
        /// smaller of each cap and the first screen width it sees.
        /// </summary>
        private const int HIGHT = 1920;
        private const int MIDDLE = 1280;
        private const int LOW = 960;

        /// <summary>
        /// Design resolution of 960x640; isBaseOnHeight compares the screen's aspect ratio with it.
        /// </summary>
        public const int mBaseHeight = 640;
        public const int mBaseWidth = 960;

        /// <summary>
        /// Zero means not yet computed, so ViewSize calls SetViewSize on first read and retries on
        /// every later read until a UIRoot exists.
        /// </summary>
        private static Vector2 mViewSize = Vector2.zero;
        private static int count = 0;

        public static Vector2 ViewSize
        {
            get
            {
                if (mViewSize == Vector2.zero)
                {
                    SetViewSize();
                }
                return mViewSize;
            }
        }

        /// <summary>
        /// Derives the UI-space screen size from NGUI's UIRoot: scale = activeHeight /
        /// Screen.height, and both screen dimensions are multiplied by it and rounded up. Example:
        /// activeHeight 640 on a 1920x1080 screen gives scale 0.5926 and a view of 1138x640. With
        /// no UIRoot in the scene, nothing changes and the cached values stay at their sentinels.
        /// </summary>
        public static void SetViewSize()
        {
            var root = GameObject.FindObjectOfType<UIRoot>();
            if (root != null)
            {
                mWorldToUiOffset = 1.0f * root.activeHeight / Screen.height;
                mViewSize.y = Mathf.CeilToInt(Screen.height * mWorldToUiOffset);
                mViewSize.x = Mathf.CeilToInt(Screen.width * mWorldToUiOffset);
            }
        }

        /// <summary>
        /// In the normal flow the mode is the "ModeDevelop" pref (1 means develop, the default 0
        /// means product). SDK builds ignore that pref and read "env" from the manifest instead, so
        /// the setter only has an effect in the normal flow.
        /// </summary>
        public static DevelopMode ModeDevelop
        {
            get
            {
                var flowType = SDKManager.Flow;
                if (flowType == SDKManager.FlowType.Normal)
                {
                    if (PlayerPrefs.GetInt("ModeDevelop", 0) == 1)
                    {
                        return DevelopMode.DM_Develop;
                    }

                    return DevelopMode.DM_Product;
                }

                //for sdk client

                var env = GameManifestManager.TryGet("env", "production");

                // Both spellings map to product, so manifests written with the older spelling
                // still work.
                if (env == "prodction" || env == "production")//兼容旧版GM工具的写法 prodction -> production
                {
                    return DevelopMode.DM_Product;
                }

                if (env == "sandbox")
                {
                    return DevelopMode.DM_Develop;
                }

                // Any other env value stops startup here rather than guessing a mode.
                throw new Exception("unkown env value: " + env);
            }
            set
            {
                if (value == DevelopMode.DM_Develop)
                {
                    PlayerPrefs.SetInt("ModeDevelop", 1);
                }
                else
                {
                    PlayerPrefs.SetInt("ModeDevelop", 0);
                }
            }
        }

        //是否按列表分切资源包
        public static bool SplitPackage
        {
            get
            {
                return false;
            }
        }

        public static bool ForceCheckPackageList
        {
            get
            {
                return PlayerPrefs.GetInt("ForceCheckPackageList", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("ForceCheckPackageList", value ? 1 : 0);
            }
        }

        /// <summary>
        /// Android form of the streaming-assets URL: the assets folder inside the APK, read through
        /// a jar:file URL.
        /// </summary>
        public static string StreamPath
        {
            get
            {
                string StreamPath = "jar:file://" + Application.dataPath + "!/assets/";
                return StreamPath;
            }
        }

        /// <summary>
        /// CN never shows the splash, TW and EN always do, and other regions use the manifest's
        /// "game-splash" entry, defaulting to true; bool.Parse throws if that entry is not "true"
        /// or "false".
        /// </summary>
        public static bool showGameSpalsh
        {
            get
            {
                if (CurLocal == Local.Local_CN)
                    return false;
                if (CurLocal == Local.Local_TW)
                    return true;
                if (CurLocal == Local.Local_EN)
                    return true;
                bool show = bool.Parse(GameManifestManager.TryGet("game-splash", "true"));

                return show;
            }
        }

        //通讯参数
        public static string ModeParam
        {
            get
            {
                return PlayerPrefs.GetString("ModeParam", string.Empty);
            }
            set
            {
                PlayerPrefs.SetString("ModeParam", value);
            }
        }


        //test
        public static bool ModeTest
        {
            get
            {
                return PlayerPrefs.GetInt("ModeTest", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("ModeTest", value ? 1 : 0);
            }
        }

        public static bool ModeDebug
        {
            get
            {
                return PlayerPrefs.GetInt("ModeDebug", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("ModeDebug", value ? 1 : 0);
            }
        }

        /// <summary>
        /// Sets NetworkInitializer.LoginURL for the current region and then always resets the
        /// resource host to its first choice. CN, JP and US leave LoginURL unchanged. Product
        /// builds use a fixed host, and other builds resolve a host:port pair through
        /// IPV6Proxy.GetIPType, whose return value becomes the URL; its out values are not used. EU
        /// in product mode throws because it has no URL.
        /// </summary>
        public static void InitLoginURL()
        {
            switch (CurLocal)
            {
                case Local.Local_CN:
                    break;
                case Local.Local_TW:
                    if (ModeDevelop == DevelopMode.DM_Product)
                    {
                        NetworkInitializer.LoginURL = "login.tw.example";
                    }
                    else
                    {
                        String addr = "203.0.113.10:80";
                        // Splits the host from the port; int.Parse on parts[1] needs exactly one
                        // colon and a numeric port.
                        var parts = addr.Split(':');
                        string strRealCityDNS = parts[0];
                        var protocol = AddressFamily.InterNetwork;
                        NetworkInitializer.LoginURL =
                            Single<IPV6Proxy>.Instance
                                .GetIPType(parts[0], int.Parse(parts[1]), out strRealCityDNS, out protocol);
                    }
                    break;
                case Local.Local_EN:
                    if (ModeDevelop == DevelopMode.DM_Product)
                    {
                        NetworkInitializer.LoginURL = "http://login.en.example";
                    }
                    else
                    {
                        String addr = "203.0.113.10:80";
                        var parts = addr.Split(':');
                        string strRealCityDNS = parts[0];
                        var protocol = AddressFamily.InterNetwork;
                        NetworkInitializer.LoginURL =
                            Single<IPV6Proxy>.Instance
                                .GetIPType(parts[0], int.Parse(parts[1]), out strRealCityDNS, out protocol);
                    }
                    break;
                case Local.Local_EU:
                    if (ModeDevelop == DevelopMode.DM_Product)
                    {
                        throw new System.Exception("eu-production login url not set");
                    }
                    else
                    {
                        String addr = "203.0.113.10:80";
                        var parts = addr.Split(':');
                        string strRealCityDNS = parts[0];
                        var protocol = AddressFamily.InterNetwork;
                        NetworkInitializer.LoginURL =
                            Single<IPV6Proxy>.Instance
                                .GetIPType(parts[0], int.Parse(parts[1]), out strRealCityDNS, out protocol);
                    }
                    break;
            }
            // Restarting at try 0 puts a new session on the primary resource host.
            SwitchResBaseUrl(0);
        }

        /// <summary>
        /// Picks DownLoadUrl.ResBaseURL by region, mode and how many downloads have failed. In CN
        /// and TW product builds, tries 0 to 2 use the primary host, 3 and 4 the backup host, and 5
        /// or more a resolved address. EN switches from try 3 onward. Non-product builds always use
        /// the resolved development address, and JP and US are left unchanged.
        /// </summary>
        public static void SwitchResBaseUrl(int trycount = 0)
        {
            if (CurLocal == Local.Local_CN)
            {
                if (ModeDevelop == DevelopMode.DM_Product)
                {
                    if (trycount > 4)
                    {
                        String addr = "203.0.113.12:80";
                        var parts = addr.Split(':');
                        string strRealCityDNS = parts[0];
                        var protocol = AddressFamily.InterNetwork;
                        StreamLoad.DownLoadUrl.ResBaseURL =
                            Single<IPV6Proxy>.Instance
                                .GetIPType(parts[0], int.Parse(parts[1]), out strRealCityDNS, out protocol);
                    }
                    else if (trycount > 2)
                    {
                        StreamLoad.DownLoadUrl.ResBaseURL = "res-backup.cn.example";
                    }
                    else
                    {
                        StreamLoad.DownLoadUrl.ResBaseURL = "res.cn.example";
                    }
                }
                else
                {
                    String addr = "203.0.113.11:80";
                    var parts = addr.Split(':');
                    string strRealCityDNS = parts[0];
                    var protocol = AddressFamily.InterNetwork;
                    StreamLoad.DownLoadUrl.ResBaseURL =
                        Single<IPV6Proxy>.Instance
                            .GetIPType(parts[0], int.Parse(parts[1]), out strRealCityDNS, out protocol);
                }
            }
            else if (CurLocal == Local.Local_TW)
            {
                if (ModeDevelop == DevelopMode.DM_Product)
                {
                    if (trycount > 4)
                    {
                        String addr = "203.0.113.13:80";
                        var parts = addr.Split(':');
                        string strRealCityDNS = parts[0];
                        var protocol = AddressFamily.InterNetwork;
                        StreamLoad.DownLoadUrl.ResBaseURL =
                            Single<IPV6Proxy>.Instance
                                .GetIPType(parts[0], int.Parse(parts[1]), out strRealCityDNS, out protocol);
                    }
                    else if (trycount > 2)
                    {
                        StreamLoad.DownLoadUrl.ResBaseURL = "res-backup.tw.example";
                    }
                    else
                    {
                        StreamLoad.DownLoadUrl.ResBaseURL = "res.tw.example";
                    }
                }
                else
                {
                    String addr = "203.0.113.11:80";
                    var parts = addr.Split(':');
                    string strRealCityDNS = parts[0];
                    var protocol = AddressFamily.InterNetwork;
                    StreamLoad.DownLoadUrl.ResBaseURL =
                        Single<IPV6Proxy>.Instance
                            .GetIPType(parts[0], int.Parse(parts[1]), out strRealCityDNS, out protocol);
                }
            }
            else if (CurLocal == Local.Local_EN)
            {
                if (ModeDevelop == DevelopMode.DM_Product)
                {
                    if (trycount > 2)
                    {
                        String addr = "203.0.113.14:80";
                        var parts = addr.Split(':');
                        string strRealCityDNS = parts[0];
                        var protocol = AddressFamily.InterNetwork;
                        StreamLoad.DownLoadUrl.ResBaseURL =
                            Single<IPV6Proxy>.Instance
                                .GetIPType(parts[0], int.Parse(parts[1]), out strRealCityDNS, out protocol);
                    }
                    else
                    {
                        StreamLoad.DownLoadUrl.ResBaseURL = "res.en.example";
                    }
                }
                else
                {
                    String addr = "203.0.113.11:80";
                    var parts = addr.Split(':');
                    string strRealCityDNS = parts[0];
                    var protocol = AddressFamily.InterNetwork;
                    StreamLoad.DownLoadUrl.ResBaseURL =
                        Single<IPV6Proxy>.Instance
                            .GetIPType(parts[0], int.Parse(parts[1]), out strRealCityDNS, out protocol);
                }
            }
            else if (CurLocal == Local.Local_EU)
            {
                if (ModeDevelop == DevelopMode.DM_Product)
                {
                    // EU product has no resource host, so the method stops before assigning one.
                    throw new System.Exception("eu-production res url not set");
                }
                String addr = "203.0.113.11:80";
                var parts = addr.Split(':');
                string strRealCityDNS = parts[0];
                var protocol = AddressFamily.InterNetwork;
                StreamLoad.DownLoadUrl.ResBaseURL =
                    Single<IPV6Proxy>.Instance
                        .GetIPType(parts[0], int.Parse(parts[1]), out strRealCityDNS, out protocol);
            }
        }

        /// <summary>
        /// Chooses the file suffix DownLoadUnitReq uses from versionInfo.usephp. When usephp is 1
        /// in a product build, retries alternate: try 0 uses ".gz", try 1 ".php", try 2 ".gz"
        /// again. When usephp is 2, ".php" is always used. With no versionInfo, or any other value,
        /// GZNAME keeps its current value.
        /// </summary>
        public static void SwitchGZName(int trycount)
        {
           
            if (Single<GameInfo>.Instance.versionInfo != null && Single<GameInfo>.Instance.versionInfo.usephp == 1)
            {
                if (ModeDevelop == DevelopMode.DM_Product)
                {
                    if (trycount % 2 == 0)
                    {
                        DownLoadUnitReq.GZNAME = ".gz";
                    }
                    else
                    {
                        DownLoadUnitReq.GZNAME = ".php";
                    }
                }
            }
            else if (Single<GameInfo>.Instance.versionInfo != null && Single<GameInfo>.Instance.versionInfo.usephp == 2)
            {
                DownLoadUnitReq.GZNAME = ".php";
            }
        }

        /// <summary>
        /// Inverse of GetLocalByName; any region without a case maps to "cn".
        /// </summary>
        public static String GetLocalName(Local local)
        {
            switch (local)
            {
                case Local.Local_CN:
                    return "cn";
                case Local.Local_TW:
                    return "tw";
                case Local.Local_EN:
                    return "en";
                case Local.Local_JP:
                    return "jp";
                case Local.Local_US:
                    return "us";
                case Local.Local_EU:
                    return "eu";
                default:
                    return "cn";
            }
        }

        /// <summary>
        /// While playing, the region comes from the runtime manifest; in the editor outside play
        /// mode, the editor manifest is loaded first. A missing region yields an empty string,
        /// which CurLocal treats as CN.
        /// </summary>
        public static string curLocalName
        {
            get
            {
                if (Application.isPlaying)
                {
                    return GameManifestManager.TryGet("region", string.Empty);
                }
                GameManifestEditor.TryLoad();
                return GameManifestEditor.GetRegion(string.Empty);
            }
        }

        public static Local CurLocal { get { return GetLocalByName(curLocalName); } }

        /// <summary>
        /// "cn", an empty string and any unknown name all map to Local_CN.
        /// </summary>
        public static Local GetLocalByName(string name)
        {
            switch (name)
            {
                case "tw": return Local.Local_TW;
                case "en": return Local.Local_EN;
                case "jp": return Local.Local_JP;
                case "us": return Local.Local_US;
                case "eu": return Local.Local_EU;
                case "cn":
                default:
                    return Local.Local_CN;
            }
        }
        /// <summary>
        /// 1 for iOS, 2 for Android, and 0 for everything else, including the editor.
        /// </summary>
        public static int CurPlatform
        {
            get
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                    return 1;
                else if (Application.platform == RuntimePlatform.Android)
                    return 2;
                else
                    return 0;
            }
        }

        /// <summary>
        /// The manifest's "version" entry as an integer; a missing entry gives 0, and a non-numeric
        /// one throws.
        /// </summary>
        public static int VersionCode
        {
            get
            {
                return int.Parse(GameManifestManager.TryGet("version", "0"));
            }
        }

        /// <summary>
        /// Splits the integer code into digits: 123 becomes "1.2.3", and 1234 becomes "12.3.4"
        /// because only the last two digits get a place of their own.
        /// </summary>
        public static string VersionName
        {
            get
            {
                return (VersionCode / 100) + "." + (VersionCode % 100 / 10) + "." + (VersionCode % 10);
            }
        }

        //显示整版本号 x.x.x(.xxxx)
        public static string FullVersionName
        {
            get
            {
                return VersionName + "." + Config.curDataVersion;
            }
        }

        public static int curGameVersion = 0;

        /// <summary>
        /// Also part of the static data file name that HasStaticData looks for, so it must be set
        /// before that check runs.
        /// </summary>
        public static int curDataVersion = 0;
        public static int size = 0;
        public static int curCheckListVersion;
		public static int curHotFixVersion;
		public static int curPackListVersion;

        /// <summary>
        /// Cached after the first read of FilePath, so every later read returns the same string.
        /// </summary>
        static string catchFilePath = string.Empty;
        /// <summary>
        /// Root folder for downloaded client data: the temporary cache path plus "/client/", always
        /// with a trailing slash so file names can be appended directly.
        /// </summary>
        public static string FilePath
        {
            get
            {
                if (string.IsNullOrEmpty(catchFilePath))
                {
                    string pathtemp = Application.temporaryCachePath;
                    pathtemp += "/client/";
                    catchFilePath = pathtemp;
                }
                return catchFilePath;
            }
        }

        /// <summary>
        /// 0 means use the stored preference: 30 fps when LOWFPS is set, 60 otherwise. Any other
        /// value is applied as given.
        /// </summary>
        public static void InitFrameRate(int val = 0)
        {
            if (val == 0)
            {
				if (LOWFPS)
                    Application.targetFrameRate = 30;
                else
                    Application.targetFrameRate = 60;
            }
            else
            {
                Application.targetFrameRate = val;
            }
        }
        
        /// <summary>
        /// Seconds the "QualityControl" overlay stays up after a resolution change.
        /// </summary>
        public static float QualityWaitTime = 0.2f;

        /// <summary>
        /// Startup settings: unpauses time, keeps the screen awake, sets the login and resource
        /// hosts and applies the stored frame rate. InitLoginURL reads the region and mode, so the
        /// manifest must be loaded before this runs.
        /// </summary>
        public static void CommonSet()
        {
            Time.timeScale = 1;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            InitLoginURL();
            InitFrameRate(0);
        }

        /// <summary>
        /// Full reset: PlayerPrefs.DeleteAll removes every setting in this class, including mode,
        /// quality and sound choices. The disk saver is then saved, the Unity cache is cleaned and
        /// the client data folder is deleted with all its contents.
        /// </summary>
        public static void ClearLocalDataAndPrefs()
        {
            PlayerPrefs.DeleteAll();
            HosDiskSaver.GetSingle().Save(true);
            Caching.CleanCache();

            ClearLocalData();
        }

        public static void ClearLocalData()
        {
            var path = FilePath;
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        /// <summary>
        /// Only clears data when the static data file for the current region and data version is
        /// missing, which keeps existing downloads when nothing has changed.
        /// </summary>
        public static void ClearOldLocalDataWithCheck()
        {
            if (!HasStaticData)
            {
                ClearOldLocalData();
            }
        }

        /// <summary>
        /// Looks for "StaticData_&lt;region&gt;_&lt;dataVersion&gt;.byte" in FilePath; region "tw"
        /// with data version 57 checks StaticData_tw_57.byte.
        /// </summary>
        public static bool HasStaticData
        {
            get
            {
                string key = "StaticData_" + curLocalName + "_" + curDataVersion + ".byte";
                return File.Exists(Config.FilePath + key);
            }
        }
        /// <summary>
        /// Cleans the Unity cache and deletes every ".byte" file directly inside FilePath. Files
        /// with other extensions and anything in subfolders are kept.
        /// </summary>
        public static void ClearOldLocalData()
        {
            Caching.CleanCache();

            var path = FilePath;
            if (Directory.Exists(FilePath))
            {
                string[] filepathstr = Directory.GetFiles(FilePath);
                foreach (var str in filepathstr)
                {
                    // The path is rebuilt from FilePath and the bare file name, so the delete
                    // targets the same folder that was listed.
                    var fileRealPath = Config.FilePath + Path.GetFileName(str);
                    if (str.EndsWith(".byte"))
                    {
                        if (File.Exists(fileRealPath))
                            File.Delete(fileRealPath);
                    }
                }
            }
        }

        public static bool PreLoad = false;
        public static string HTTP
        {
            get
            {
                return "http://";
            }
        }



        /// <summary>
        /// Sets a full-screen resolution with the given width, keeping the current aspect ratio.
        /// Example: on 2560x1440 with width 1920 the scale is 0.75, giving 1920x1080. If the width
        /// changes, the "QualityControl" overlay is shown, and a timer hides it after
        /// QualityWaitTime. SetViewSize then recomputes the UI scale for the new height.
        /// </summary>
        private static void ScreenSet(int _width)
        {
            if (_width != Screen.width)
            {
                Single<UIHandler>.Instance.ShowControl("QualityControl", 1060);
            }
            var _clientWidth = Screen.width;
            var _clientHeight = Screen.height;

            var width = (float)_width;
            var width_percent = width / Screen.width;
            var hight = Screen.height * width_percent;


            Screen.SetResolution((int)width, (int)hight, true);


            SetViewSize();
            Single<TimerMgr>.Instance.GlobalWait(QualityWaitTime, () => { Single<UIHandler>.Instance.HideControl("QualityControl"); });
        }

        private static bool initQuality = false;
        /// <summary>
        /// The first call always returns true, so the first InitQuality reapplies every setting.
        /// After that it returns true only when the engine's quality level already equals the level
        /// q maps to (LOW 1, MIDDLE 2, HIGH 3); otherwise false.
        /// </summary>
        private static bool NeedReset(QUALITY q)
        {
            if (!initQuality)
            {
                initQuality = true;
                return true;
            }
            var now = QualitySettings.GetQualityLevel();

            switch (q)
            {
                case QUALITY.LOW:
                    return now == 1;
                case QUALITY.MIDDLE:
                    return now == 2;
                case QUALITY.HIGH:
                    return now == 3;
            }
            return false;
        }

        /// <summary>
        /// Reapplies the stored preset by assigning SettingState to itself, which runs its setter
        /// and all of its side effects.
        /// </summary>
        public static void InitQuality(QUALITY q)
        {
            if (NeedReset(q))
            {
                SettingState = SettingState;
            }
        }

        /// <summary>
        /// HIGH allows shaders up to LOD 1000; every other value, including unknown ones, caps at
        /// 600.
        /// </summary>
        public static void SetShaderLOD(QUALITY q)
        {
            switch (q)
            {
                case QUALITY.LOW:
                case QUALITY.MIDDLE:
                default:
                    Shader.globalMaximumLOD = 600;
                    break;
                case QUALITY.HIGH:
                    Shader.globalMaximumLOD = 1000;
                    break;
            }
        }

        /// <summary>
        /// Defaults to on. The setter changes the sound manager before storing the choice, so
        /// playback follows at once.
        /// </summary>
        public static bool SoundOpen
        {
            get
            {
                return PlayerPrefs.GetInt("SoundOpen", 1) == 1;
            }
            set
            {
                SoundMgr.GetSingle().switch_se(value);
                PlayerPrefs.SetInt("SoundOpen", value ? 1 : 0);
            }
        }

        public static bool MusicOpen
        {
            get
            {
                return PlayerPrefs.GetInt("MusicOpen", 1) == 1;
            }
            set
            {
                SoundMgr.GetSingle().switch_bgm(value);
                PlayerPrefs.SetInt("MusicOpen", value ? 1 : 0);
            }
        }

        /// <summary>
        /// Kept only in memory, so it resets to false each time the app starts.
        /// </summary>
        private static bool showPass = false;

        public static bool ShowPassword
        {
            get
            {
                return showPass;
            }
            set
            {
                showPass = value;
            }
        }

        public static bool ShowHat
        {
            get
            {
                return PlayerPrefs.GetInt("ShowHat", 1) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("ShowHat", value ? 1 : 0);
            }
        }

        /// <summary>
        /// Stores the server day index when notices are hidden and 0 when not. The getter is true
        /// only while that stored index matches today's, so hiding lasts until the server day
        /// changes.
        /// </summary>
        public static bool HideNotice
        {
            get
            {
                return PlayerPrefs.GetInt("HideNotice", 0) == Single<ServerTime>.Instance.GetDayIndex(ServerTime.Now, false);
            }
            set
            {
                PlayerPrefs.SetInt("HideNotice", value ? Single<ServerTime>.Instance.GetDayIndex(ServerTime.Now, false) : 0);
            }
        }

        public static bool ShowWings
        {
            get
            {
                return PlayerPrefs.GetInt("ShowWings", 1) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("ShowWings", value ? 1 : 0);
            }
        }

        /// <summary>
        /// Until the player saves a choice, the default comes from the "PublicRoom" entry of the
        /// static base table, where "1" means true; that table must be loaded before this is read.
        /// </summary>
        public static bool PublicRoom
        {
            get
            {
                if (!PlayerPrefs.HasKey("PublicRoom"))
                {
                    return StaticDatar.GetSingle().m_base_dic.GetElement("PublicRoom").val.Equals("1");
                }
                return PlayerPrefs.GetInt("PublicRoom", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("PublicRoom", value ? 1 : 0);
            }
        }

        public static bool useLocalData
        {
            set
            {
                PlayerPrefs.SetInt("UseLocalData", value ? 1 : 0);
            }
            get
            {
                return false;
            }
        }

        public static bool openGuide
        {
            set
            {
                PlayerPrefs.SetInt("openGuide", value ? 1 : 0);
            }
            get
            {
                return true;
            }
        }

        private static int m_mem_lv = 0;

        /// <summary>
        /// The setter also reapplies the frame rate, so 30 or 60 fps takes effect at once.
        /// </summary>
        public static bool LOWFPS
        {
            get
            {
                return PlayerPrefs.GetInt("LOWFPS", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("LOWFPS", value ? 1 : 0);
                InitFrameRate(0);
            }
        }

        /// <summary>
        /// Memory tier is system memory in MB divided by 800: 3000 MB gives 3 and 1500 MB gives 1.
        /// The first nonzero result also sets the resource and UI LIFE_TIMES, clamped to 2 or 3. On
        /// devices under 800 MB the result is 0, so it is recomputed on every read.
        /// </summary>
        public static int MemLv
        {
            get
            {
                if (m_mem_lv == 0)
                {
                    m_mem_lv = SystemInfo.systemMemorySize / 800;
                    var LIFE_TIMES = Mathf.Clamp(m_mem_lv, 2, 3);
                    ResLifeManager.LIFE_TIMES = UIHandler.LIFE_TIMES = LIFE_TIMES;
                }
                return m_mem_lv;
            }
        }

        /// <summary>
        /// True for memory tiers 0 and 1, meaning under 1600 MB.
        /// </summary>
        public static bool LowMem
        {
            get
            {
                return MemLv <= 1;
            }
        }

        /// <summary>
        /// Preset chosen in the settings screen. With nothing stored, the getter falls back to the
        /// stored Quality cast to SETSTATE. The setter stores the preset and then applies its
        /// quality, frame rate and bloom through their setters. For CUSTIOM it assigns each stored
        /// value back to itself so the side effects run with the player's own choices.
        /// </summary>
        public static SETSTATE SettingState
        {
            get
            {
                return (SETSTATE)PlayerPrefs.GetInt("SettingState", (int)Quality);
            }
            set
            {
                PlayerPrefs.SetInt("SettingState", (int)value);

                switch (value)
                {
                    case SETSTATE.LOW:
                        Quality = QUALITY.LOW;
                        LOWFPS = true;
                        Hdr = false;
                        break;
                    case SETSTATE.MIDDLE:
                        Quality = QUALITY.MIDDLE;
                        LOWFPS = true;
                        Hdr = false;
                        break;
                    case SETSTATE.HIGH:
                        Quality = QUALITY.HIGH;
                        LOWFPS = false;
                        Hdr = true;
                        break;
                    case SETSTATE.CUSTIOM:
                        Quality = Quality;
                        LOWFPS = LOWFPS;
                        Hdr = Hdr;
                        break;
                }
            }
        }

        /// <summary>
        /// Devices under 1536 MB of memory start at LOW and all others at MIDDLE; HIGH is never
        /// picked automatically.
        /// </summary>
        public static QUALITY GetQualityByDevice()
        {
            QUALITY q = QUALITY.MIDDLE;
            if (UnityEngine.SystemInfo.systemMemorySize < 1536)
            {
                q = QUALITY.LOW;
            }
            else
            {
                q = QUALITY.MIDDLE;
            }
            return q;
        }

        /// <summary>
        /// The first read stores the device-based default, so later reads return the same value
        /// even if the memory check would differ.
        /// </summary>
        public static QUALITY Quality
        {
            get
            {
                if (!PlayerPrefs.HasKey("GameQuality"))
                {
                    var q = GetQualityByDevice();
                    PlayerPrefs.SetInt("GameQuality", (int)q);
                    return q;
                }
                return (QUALITY)PlayerPrefs.GetInt("GameQuality", 1);
            }
            // Stores the level, resizes the screen to that preset's width, sets the engine quality
            // level (1 to 3) and then the shader LOD. Values outside the three presets only store
            // the value and set the shader LOD.
            set
            {
                PlayerPrefs.SetInt("GameQuality", (int)value);

                // The width caps are computed once from the first screen width and kept, so later
                // changes measure from that width. A 2560-wide screen gives HIGH 1920, MIDDLE 1280
                // and LOW 960, while a 1280-wide one gives 1280, 1280 and 960.
                if (mRawW3 == -1)
                {
                    var rate = Screen.width / Screen.height;
                    mRawW3 = Mathf.Min(Screen.width, HIGHT);
                    mRawW2 = Mathf.Min(Screen.width, MIDDLE);
                    mRawW1 = Mathf.Min(Screen.width, LOW);
                }

                switch (value)
                {
                    case QUALITY.LOW:
                        if (Screen.width != mRawW1)
                            ScreenSet(mRawW1);
                        QualitySettings.SetQualityLevel(1);
                        break;
                    case QUALITY.MIDDLE:
                        if (Screen.width != mRawW2)
                            ScreenSet(mRawW2);
                        QualitySettings.SetQualityLevel(2);
                        break;
                    case QUALITY.HIGH:
                        if (Screen.width != mRawW3)
                            ScreenSet(mRawW3);
                        QualitySettings.SetQualityLevel(3);
                        break;
                }
                SetShaderLOD(value);
            }
        }

        /// <summary>
        /// -1 means the width caps have not been computed yet.
        /// </summary>
        private static int mRawW3 = -1;
        private static int mRawW2 = -1;
        private static int mRawW1 = -1;

        /// <summary>
        /// Does nothing when Hdr is off, because the else belongs to the inner if. When Hdr is on,
        /// the main camera's FastBloom is enabled during a fight or on "MainPage" and disabled
        /// everywhere else.
        /// </summary>
        public static void HdrCheck()
        {
            if (Hdr)
                if (Single<FightState>.Instance.InFight || Single<UIHandler>.Instance.CurrentPageName == "MainPage")
                {
                    var fb = MainCamera.GetSingle().mCamera.gameObject.GetComponent<FastBloom>();
                    if (fb != null)
                    {
                        fb.enabled = true;
                    }
                }
                else
                {
                    var fb = MainCamera.GetSingle().mCamera.gameObject.GetComponent<FastBloom>();
                    if (fb != null)
                    {
                        fb.enabled = false;
                    }
                }
        }

        /// <summary>
        /// The setter turns the main camera's FastBloom on or off right away if the component
        /// exists. HdrCheck can later narrow this to fights and the main page.
        /// </summary>
        public static bool Hdr
        {
            get
            {
                return PlayerPrefs.GetInt("Hdr", 0) == 1;
            }
            set
            {
                PlayerPrefs.SetInt("Hdr", value ? 1 : 0);
                if (value)
                {
                    var fb = MainCamera.GetSingle().mCamera.gameObject.GetComponent<FastBloom>();
                    if (fb != null)
                    {
                        fb.enabled = true;
                    }
                }
                else
                {
                    var fb = MainCamera.GetSingle().mCamera.gameObject.GetComponent<FastBloom>();
                    if (fb != null)
                    {
                        fb.enabled = false;
                    }
                }
            }
        }

        public static string affcode;

        public static bool UserLocalAssetBundle
        {
            get
            {
                return false;
            }
        }

        public static bool UseLocalHotfix
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Clearing the cache makes the next ServerBranch read look up the branch again, for
        /// example after versionInfo is replaced.
        /// </summary>
        public static void ResetServerBranch()
        {
            _serverBranch = string.Empty;
        }

        public static string _serverBranch = string.Empty;

        /// <summary>
        /// The key into versionInfo.pfcode: affcode as it is in product mode, and affcode with
        /// "_dev" appended otherwise.
        /// </summary>
        public static string AffcodeKey
        {
            get
            {
                string affcode_key = affcode;
                if (Config.ModeDevelop == DevelopMode.DM_Product)
                    affcode_key = affcode_key;
                else
                    affcode_key = affcode_key + "_dev";

                return affcode_key;
            }
        }

        /// <summary>
        /// Looks up the branch for AffcodeKey once and caches it. If versionInfo, pfcode or the key
        /// is missing, the result stays empty and the lookup is retried on the next read.
        /// </summary>
        public static string ServerBranch
        {
            get
            {
                if (string.IsNullOrEmpty(_serverBranch))
                {
                    string affcode_key = AffcodeKey;

                    if (Single<GameInfo>.Instance.versionInfo != null && Single<GameInfo>.Instance.versionInfo.pfcode != null && Single<GameInfo>.Instance.versionInfo.pfcode.ContainsKey(affcode_key))
                    {
                        _serverBranch = Single<GameInfo>.Instance.versionInfo.pfcode[affcode_key].branch;
                        Debug.Log("[Config] affcode:" + affcode_key + ", server branch: " + _serverBranch);
                    }
                }

                return _serverBranch;
            }
        }

        /// <summary>
        /// True when the screen is at least as wide as 3:2 (960 by 640): 1920x1080 gives 1,036,800
        /// &lt;= 1,228,800, so true, while 1024x768 gives false.
        /// </summary>
        public static bool isBaseOnHeight
        {
            get
            {
                if (Screen.height * 960 <= Screen.width * mBaseHeight)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True only when the screen is wider than 16:9: 2340x1080 gives 21060 &gt; 17280, while an
        /// exact 1920x1080 screen gives false.
        /// </summary>
        public static bool isWideScreen
        {
            get
            {
                if (Screen.width * 9 > 16 * Screen.height)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// -1 marks the value as unset; SetViewSize replaces it once a UIRoot is found.
        /// </summary>
        private static float mWorldToUiOffset = -1f;
        // ui.xy = world.xy * WorldToUiOffset
        public static float WorldToUiOffset
        {
            get
            {
                if (mWorldToUiOffset == -1f)
                    SetViewSize();
                return mWorldToUiOffset;
            }
        }

    }
}

/// <summary>
/// Shows one child node per market item and hides the unused ones.
/// </summary>
public class DyMarketViewGroup : Node
{
    public List<Node> nodes;

    /// <summary>
    /// Anything other than a list of DynItem is ignored and the nodes stay as they were. The first
    /// data.Count nodes get one item each and are shown, and the rest are hidden. The list must not
    /// have more items than there are nodes, or indexing fails. Example: 3 items and 5 nodes show
    /// nodes 0 to 2 and hide 3 and 4.
    /// </summary>
    public override void SetInfo(object obj)
    {
        List<NetworkFrame.DynItem> data = obj as List<NetworkFrame.DynItem>;
        if (data == null) return;
        int i = 0;
        for (; i < data.Count; i++)
        {
            nodes[i].SetInfo(data[i]);
            nodes[i].Go.SetActive(true);
        }
        for (; i < nodes.Count; ++i)
        {
            nodes[i].Go.SetActive(false);
        }
    }
}

public class ExternalNode : Node
{

}
