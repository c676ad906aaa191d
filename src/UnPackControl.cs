/*
 * Drives an NGUI unpacking screen. The "RefreshProgress" event feeds UpdateProgress, which sets
 * the bar fill, slides the glow effect and shows the done/total counts read from UnPackMgr.
 * RefreshView picks a mode from control_arg. The default mode resets progress and starts two
 * self-rescheduling named timers that cycle hint texts and background textures. OnDisable cancels
 * those timers and unloads the current background.
 */
using System;
using ResourceLoad;
using UnityEngine;

public class UnPackControl : GameCore.View
{
    public UISprite progressBar;
    public UILabel tip_lbl;

    public UILabel title;
    public UILabel info;
    public UILabel loading_info;
    public Transform botton_offset;
    GameObject bottom;

    public ScaleFit scaleFit;

    public Transform effTrans;
    GameObject effGo;
    public UITexture bg;
    string BgName;

    public GameObject InfoRoot;

    void Awake()
    {
        effGo = effTrans.gameObject;
        bottom = botton_offset.gameObject;
    }

    public override bool isGlobal
    {
        get
        {
            return true;
        }
    }

    void OnEnable()
    {
        Single<GameCore.EventManager>.Instance.AddListener<float>("RefreshProgress", UpdateProgress);
        RefreshView();
    }

    int maxCount;
    int curIndex;

    void RefreshTip()
    {
        maxCount = 12;
        // curIndex is pre-incremented and then wrapped, so the first call shows tips1 and the
        // sequence runs tips1 to tips11, then tips0, then repeats.
        curIndex = (++curIndex) % maxCount;

        // Each localized tip must hold a title and a body separated by '&', because index 1 is
        // read unconditionally.
        var tips = Localization.Get("tips" + curIndex).Split('&');

        title.text = tips[0];
        info.text = tips[1];

        // Re-arms itself under a fixed timer name, so removing that name stops the cycle.
        Single<GameCore.TimerMgr>.Instance.Wait("Unpack_SwitchTip", 3, RefreshTip);
    }

    void RefreshBG()
    {
        // The integer overload excludes its upper bound, so this yields 1 or 2, giving loading01
        // or loading02.
        var pickWord = UnityEngine.Random.Range(1, 3);
        BgName = "loading0" + pickWord;

        // The previous texture is unloaded before the next one loads, so only one background is
        // held at a time.
        if (bg != null && bg.mainTexture != null)
        {
            Resources.UnloadAsset(bg.mainTexture);
            bg.mainTexture = null;
        }

        Single<ResourceLoad.ResourceHandler>.Instance.LoadRes<Texture2D>("LocalLoading/" + BgName, (res) =>
        {
            bg.mainTexture = res as Texture2D;
        }, false, true);

        Single<GameCore.TimerMgr>.Instance.Wait("Unpack_SwitchBg", 9, RefreshBG);
    }

    public override void RefreshView()
    {
        // An empty argument selects the normal unpacking mode.
        if (string.IsNullOrEmpty(control_arg))
        {
            UpdateProgress(0f);

            botton_offset.gameObject.SetActive(true);
            scaleFit.Refresh();

            InfoRoot.SetActive(true);

            Single<GameCore.TimerMgr>.Instance.Remove("Unpack_SwitchTip");
            Single<GameCore.TimerMgr>.Instance.Remove("Unpack_SwitchBg");

            RefreshTip();
            RefreshBG();

            loading_info.text = Localization.Get("unpackdatatip");

            return;
        }

        if (control_arg.Equals("empty"))
        {
            bottom.SetActive(false);
            // control_arg is cleared after each special mode, so the next refresh falls back to
            // the normal mode.
            control_arg = string.Empty;

            return;
        }

        if (control_arg.Equals("full"))
        {
            bottom.SetActive(true);
            InfoRoot.SetActive(false);

            UpdateProgress(1f);
            control_arg = string.Empty;
        }
    }

    public void UpdateProgress(float progress)
    {
        if (!effGo.activeSelf)
        {
            effGo.SetActive(true);
        }

        progressBar.fillAmount = progress;
        if (progressBar.panel != null)
            progressBar.panel.Refresh();

        // Lerp clamps progress to the range 0 to 1, so the glow moves from x 0 to x 620. For
        // example, 0.5 puts it at 310.
        var pos = Mathf.Lerp(0, 620, progress);
        effTrans.localPosition = Vector3.right * pos;


        tip_lbl.text = Single<UnPackMgr>.Instance.curProgress + "/" + Single<UnPackMgr>.Instance.maxProgress;
    }

    public void SetTip(string tip)
    {
        loading_info.text = tip;
    }

    public bool Loaded
    {
        get
        {
            // This becomes true only when the bar is exactly full, as set by the "full" mode or by
            // a progress value of 1.
            return progressBar.fillAmount == 1;
        }
    }

    void OnDisable()
    {
        Single<GuideCenter>.Instance.CheckPoint(string.Empty);

        Single<GameCore.EventManager>.Instance.RemoveListener<float>("RefreshProgress", UpdateProgress);

        Single<GameCore.TimerMgr>.Instance.Remove("LoadingAnim");
        Single<GameCore.TimerMgr>.Instance.Remove("Unpack_SwitchTip");
        Single<GameCore.TimerMgr>.Instance.Remove("Unpack_SwitchBg");

        if (bg != null && bg.mainTexture != null)
        {
            Resources.UnloadAsset(bg.mainTexture);
            bg.mainTexture = null;
        }
    }
}
