/*
 * Reveals one piece of a multi-piece picture, then returns to the lobby or runs a plot.
 * RefreshView reads arg as a one-based piece number, colors the earlier pieces, points both
 * animation entries at the chosen piece and shows it after a one-second wait. The EmilAnimEnd
 * event plays a sound and, a second later, unblocks input and continues. OnEnable resets the
 * visuals and blocks input before each run.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

public class EmilHeartPage : View
{
    public List<GameObject> piecesAnim;
    public List<UISprite> pieces;
    public SinAnim anim;
    public GameObject root;
    public UIWidget widget;
    public TweenAlpha tween;
    public GameObject eff;
    public UIAnimController animControl;

    /// <summary>
    /// Zero-based index of the piece being revealed; it is arg minus 1.
    /// </summary>
    private int curIndex;
    private int index;

    private void Awake()
    {
        EventManager.Instance.AddListener("EmilAnimEnd", EmilAnimEnd);
    }

    void EmilAnimEnd()
    {
        SoundMgr.GetSingle().play_se("ui_barfull");
        Single<TimerMgr>.Instance.Wait("EmilAnimEndDelay",1, () =>
            {
                Blocker.Instance.Block = false;
                // curIndex 9 means arg was 10, and only then is the sine animation started.
                if(curIndex == 9)
                    anim.enabled = true;
                Debug.Log("plots>>>>>>>>>");
                // Plot ids are 10000 plus the one-based piece number; for example arg 3 gives
                // curIndex 2 and plot 10003.
                if(Single<GuideCenter>.Instance.HasPlots(10000 + curIndex + 1))
                {
                    Debug.Log("plots>>>>>>>>>1");
                    PlotControl.Instance.SetInfo(10000 + curIndex + 1, OnBack,false,false);
                }
                else
                    OnBack();
            });
    }

    private void OnDestroy()
    {
        EventManager.Instance.RemoveListener("EmilAnimEnd", EmilAnimEnd);
    }

    public void OnBack()
    {
        FightCenter.GetSingle().Lobby(true);
    }

    void OnEnable()
    {
        // Cancels a pending delay from an earlier run so its callback cannot fire during this one.
        Single<TimerMgr>.Instance.Remove("EmilAnimEndDelay");
        foreach (var item in piecesAnim)
        {
            item.SetActive(false);
        }

        Blocker.Instance.Block = true;
        widget.alpha = 0;
        tween.ResetToOriginer();
        eff.SetActive(false);
        anim.enabled = false;
    }

    public override void RefreshView()
    {
        // An empty arg or "0" releases the input block and returns to the previous page.
        if(string.IsNullOrEmpty(arg))
        {
            Blocker.Instance.Block = false;
            UIHandler.Instance.ShowLastPage();
            return;
        }

        var n = int.Parse(arg);
        if(n == 0)
        {
            Blocker.Instance.Block = false;
            UIHandler.Instance.ShowLastPage();
            return;
        }

        curIndex = n - 1;

        for (int i = 0; i < pieces.Count; i++)
        {
            // Pieces before the current one are white and the rest get the color (0,1,1); all are
            // set to the same alpha.
            if(i < curIndex)    pieces[i].color = Color.white;
            else                pieces[i].color = new Color(0,1,1,1);
            pieces[i].alpha = 0.3137255f;
        }

        animControl.m_animDatas[0].m_target = piecesAnim[curIndex];
        animControl.m_animDatas[1].m_target = piecesAnim[curIndex];
        eff.transform.localPosition = piecesAnim[curIndex].transform.localPosition;

        tween.Play(true);

         Single<TimerMgr>.Instance.Wait(1, () =>
                 {
                    piecesAnim[curIndex].SetActive(true);
                     animControl.Play();
                 });
    }
}
