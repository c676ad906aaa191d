/*
 * Drives the login screen. It attaches a logo prefab at wake, shows the current server name, the
 * version string and tips for some locales, and opens the announcement and server-selection pages.
 * Login switches the screen into loading mode, blocks input and starts game loading when version
 * info exists. "LoginProgress" events then move the progress bar and its effect, and Update
 * animates trailing dots after the tip text. The two event handlers are added in OnEnable and
 * removed in OnDisable.
 */
using System;
using UnityEngine;
using NetworkFrame;
using GameCore;
using Debug = UnityEngine.Debug;

public class ServerPage : View
{
    private bool newVersion;

    /// <summary>
    /// Seconds between steps of the dot animation.
    /// </summary>
    private const float mc_dian_time = 0.3f; 
    public UILabel version_label;
    public UILabel TopTip;
    public UILabel BottomTip1;
    public UILabel BottomTip2;

    public string tip_msg = string.Empty;
    private string tip_tail = string.Empty;
    /// <summary>
    /// Starts below zero so the first Update with a tip message redraws at once.
    /// </summary>
    private float m_dian_tick = -1f;
    private int m_dian_num = 0;
    private bool showNews = true;

    public UISprite BlackBg;
    public GameObject bar;
    public UISprite progressBar;
    public GameObject selfServer;
    public GameObject eff2;
    private Transform effTrans;
    public UITexture logo;
    private GameObject logoGlow;
    public UIPanel panel;
    public TweenAlpha tween;
    public UILabel m_server_label;
    public UILabel tip;

    void Awake()
    {
        this.effTrans = this.eff2.transform;

        // Among children whose names start with the glow prefix, the last one found is kept;
        // logoGlow stays null if none match, which the later null checks allow for.
        PrefabReference logoRef = Resources.Load<PrefabReference>("LocalDynamicRes/LogoRef");
        GameObject logoPrefab = logoRef.target;
        GameObject logoObject = NGUITools.AddChild(gameObject, logoPrefab);
        foreach (Transform child in logoObject.transform)
        {
            if (child.name.StartsWith("UI_Login_LogoGlow"))
            {
                logoGlow = child.gameObject;
            }
        }
    }

    public override bool UISound
    {
        get
        {
            return false;
        }
    }

    private void StartLoadGame()
    {
        // Without static data the tip shows a localized message with Config.size; otherwise it is
        // cleared, which stops the dot animation in Update.
        if (!Config.HasStaticData)
        {
            tip_msg = Localization.Get(4861, Config.size);
        }
        else
        {
            tip_msg = string.Empty;
        }
		Single<GameRooter>.Instance.StartLoadGame();
    }


    public void StaticDataLoadFinish()
    {
        tip_msg = Localization.Get("loading");
        tip.text = Localization.Get("loading");
    }

    public override void ShowLastPage()
    {

		// Going back from this page asks whether to quit the game.
		MonoSingle<GameLogical>.Instance.QuitGameWithDialog(null);
    }

    public void OnAnnounce()
    {
        Single<UIHandler>.Instance.ShowPage("AnnouncePage");
    }

    void OnEnable()
    {
        Single<EventManager>.Instance.AddListener<float>("LoginProgress", UpdateProgress);
        Single<EventManager>.Instance.AddListener("StaticDataLoadFinish", StaticDataLoadFinish);

        version_label.text = string.Empty;

        eff2.SetActive(false);
        if (logoGlow != null) logoGlow.SetActive(true);
    }

    public override void RefreshView()
    {
        selfServer.SetActive(true);
        bar.SetActive(false);
        // An empty arg shows the panel fully at once. Otherwise the panel starts transparent, the
        // alpha tween is played backward, and arg is cleared so the next refresh takes the plain
        // path.
        if (string.IsNullOrEmpty(arg))
        {
            MainCamera.GetSingle().SetInfo(null, CameraMode.LOGIN, null, false);
            panel.alpha = 1.0f;
            Init();
        }
        else
        {
            panel.alpha = 0.0f;
            Init();
            tween.Play(false);
            arg = string.Empty;
        }

        m_server_label.text = Single<SelectServerState>.Instance.CurServerName;

        BlackBg.enabled = true;

        // The announcement page opens automatically only once, then the flag is cleared.
        if (MonoSingle<GameLogical>.Instance.FirstShowAnnounce)
        {
            Single<UIHandler>.Instance.ShowPage("AnnouncePage");
            MonoSingle<GameLogical>.Instance.FirstShowAnnounce = false;
        }
        version_label.text = Localization.Get("versionNumber") + "V " + Config.VersionName + "." + Config.curDataVersion + "." + Config.curHotFixVersion;
        if (Config.CurLocal == Local.Local_CN || Config.CurLocal == Local.Local_TW)
        {
            TopTip.enabled = BottomTip1.enabled = BottomTip2.enabled = 
                true;
        }
        else
        {
            TopTip.enabled = BottomTip1.enabled = BottomTip2.enabled = 
                false;
        }
    }

    private void Init()
    {
        GameInfo.LoadDengLu(true, delegate
        {
            MonoSingle<DRJMScene>.Instance.gameObject.SetActive(true);
            eff2.SetActive(false);
        });
    }

    public void Login()
    {
        tip.text = Localization.Get("loading");
        UpdateProgress(0f);
        selfServer.SetActive(false);
        bar.SetActive(true);
        Blocker.Instance.Block = true;
        eff2.SetActive(true);


        // Without version info the screen enters loading mode and blocks input, but no load is
        // started here.
        if (GameInfo.Instance.versionInfo != null)
        {
            StartLoadGame();
        }
        if (logoGlow != null) logoGlow.SetActive(false);

    }

    private void UpdateProgress(float p)
    {
        progressBar.fillAmount = p;
        if (progressBar.panel != null)
            progressBar.panel.Refresh();
        // Mathf.Lerp clamps its fraction to 0..1, so the effect moves between 0 and 354 local
        // units; a fill of 0.5 puts it at 177.
        float dis = Mathf.Lerp(0, 354, progressBar.fillAmount);
        effTrans.localPosition = Vector3.right * dis;

        // At full progress the alpha tween plays forward and the moving effect is hidden.
        if (p >= 1.0f)
        {
            tween.Play(true);
            eff2.SetActive(false);
        }
    }

    void OnDisable()
    {
        Single<EventManager>.Instance.RemoveListener<float>("LoginProgress", UpdateProgress);
        Single<EventManager>.Instance.RemoveListener("StaticDataLoadFinish", StaticDataLoadFinish);
    }

    public void Select()
    {
        Single<UIHandler>.Instance.ShowPage("SelectServerPage");
    }

    void Update()
    {
        // An empty tip message pauses the animation and leaves the tip text as it is.
        if(string.IsNullOrEmpty(tip_msg))
        {
            return;
        }

        m_dian_tick -= Time.deltaTime;
        if (m_dian_tick <= 0)
        {
            m_dian_tick = mc_dian_time;
            // Cycles 0, 1, 2, 3 dots, so "loading" becomes "loading.", "loading..", "loading..."
            // and starts over.
            m_dian_num++;
            if (m_dian_num > 3)
            {
                m_dian_num = 0;
            }

            tip_tail = string.Empty;
            for (int i = 0; i < m_dian_num; i++)
            {
                tip_tail += ".";
            }
            tip.text = tip_msg + tip_tail;
		}
	}
}
