/*
 * Plays a one-off cutscene. RefreshView hides the main page's wish button, waits one second and
 * starts plot 30000, which calls EndPlot when it finishes. EndPlot loads or reuses a model, pins
 * the effects to its "Root" bone, places root at the start point and runs PlayAction. PlayAction
 * is a chain of timer callbacks that plays the clips and tweens root to the center and then to the
 * target. It ends in End, which fades out, brings back the wish button, closes guide step 63 and
 * returns to the last page. Input stays blocked from the start of PlayAction until End's
 * two-second timer.
 */
using UnityEngine;
using GameCore;
using ResourceLoad;

public class CGPage : View
{
    #region 界面元素
    public UIPanel blackMask;
    public TweenAlpha tween;
    /// <summary>
    /// Taken from AvatarBank in EndPlot and kept while non-null; OnDisable hands it back and clears
    /// it.
    /// </summary>
    private GameObject mAvatarUnit;
    public Transform startTrans;
    public Transform centerTrans;
    public Transform targetTrans;

    public Transform root;

    private Animation anim;
    /// <summary>
    /// Read in EndPlot and used as the waits in PlayAction, so EndPlot must run first.
    /// </summary>
    private float gc3Length;
    private float gc1Length;
    private float skill2Length;
    public GameObject BodyEff;
    public GameObject BurstEff;
    public GameObject DisappearEff;
    #endregion

    #region 逻辑

    public void Begin()
    {
        blackMask.alpha = 1;
    }

    public override bool UISound { get { return false; } }
    public override bool FullScreen { get { return false; } }

    public void End()
    {
        tween.duration = 2;
        tween.Play(true);
        SoundMgr.GetSingle().play_se("LifeBloom_Impact");
        DisappearEff.SetActive(true);
        // At 1 second the model hides and the wish button is re-shown at alpha 0, then tweened to
        // alpha 1 over 1 second.
        Single<TimerMgr>.Instance.GlobalWait(1, () =>
        {
            if (mAvatarUnit != null)
            {
                mAvatarUnit.SetActive(false);
            }
            var tmp = (Single<UIHandler>.Instance.GetPageInfo("MainPage").view as MainPage).wishBtn;
            tmp.SetActive(true);
            tmp.GetComponent<UIWidget>().alpha = 0;
            TweenAlpha.Begin(tmp, 1, 1);
        }
        );

        // At 2 seconds, when the mask fade ends, all three effects are turned off and the block
        // set by PlayAction is lifted.
        Single<TimerMgr>.Instance.GlobalWait(2, () =>
        {
            blackMask.alpha = 0.01f;
            Single<GuideCenter>.Instance.EndFirstOpen(63);
            Single<UIHandler>.Instance.ShowLastPage();
            BodyEff.SetActive(false);
            BurstEff.SetActive(false);
            DisappearEff.SetActive(false);
            Blocker.Instance.Block = false;
        });
    }

    public override void RefreshView()
    {
        Blocker.Instance.BlockLastPage();
        (Single<UIHandler>.Instance.GetPageInfo("MainPage").view as MainPage).wishBtn.SetActive(false);
        Single<TimerMgr>.Instance.GlobalWait(1, () =>
        {
            PlotControl.Instance.SetInfo(30000, EndPlot, true);
        }
        );

        if (mAvatarUnit != null)
        {
            mAvatarUnit.SetActive(false);
        }
    }
    
    void OnEnable()
    {
        BodyEff.SetActive(false);
        BurstEff.SetActive(false);
        DisappearEff.SetActive(false);
    }

    void EndPlot()
    {

        if (mAvatarUnit == null)
        {
            mAvatarUnit = AvatarBank.GetSingle().GetMonsetrModel(8150, "UI", false, false, true);
        }

        mAvatarUnit.SetActive(true);

        mAvatarUnit.transform.parent = root;
        //坐标
        mAvatarUnit.transform.localPosition = new Vector3(0, 0, -180);
        mAvatarUnit.transform.localScale = Vector3.one * 180;
        mAvatarUnit.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        mAvatarUnit.SetActive(true);

        // Body and burst effects sit 60 units above the "Root" child, so they move with the
        // animated model; DisappearEff keeps its current parent.
        Transform bone = mAvatarUnit.transform.FindChild("Root");

        BodyEff.transform.parent = bone;
        BodyEff.transform.localScale = Vector3.one;
        BodyEff.transform.localPosition = Vector3.up * 60;

        BurstEff.transform.parent = bone;
        BurstEff.transform.localScale = Vector3.one;
        BurstEff.transform.localPosition = Vector3.up * 60;

        DisappearEff.transform.localScale = Vector3.one;
        DisappearEff.transform.localPosition = Vector3.up * 220;       

        root.localScale = Vector3.one;
        root.localRotation = Quaternion.identity;
        root.localPosition = startTrans.localPosition;

        AvatarUnit tt = mAvatarUnit.GetComponent<AvatarUnit>();
        anim = mAvatarUnit.GetComponent<Animation>();

        // Each named clip must exist on the model's Animation, because its length is read without
        // a null check.
        gc3Length = anim.GetClip("Guochang3").length;
        gc1Length = anim.GetClip("Guochang1").length;
        skill2Length = anim.GetClip("Skill2").length;

        Begin();
        PlayAction(End);
    }

    void OnDisable()
    {
        if (mAvatarUnit != null)
        {
            AvatarBank.GetSingle().ReleaseGo(mAvatarUnit);
            mAvatarUnit = null;
        }
    }


    /// <summary>
    /// With T = gc1Length and G = gc3Length the steps run as follows. Guochang1 plays for T.
    /// Guochang2 plays while root moves to the center and scales to 1.2 over 1.2 s. A sound,
    /// Guochang3 and the burst run for G. Guochang1 plays for T, then Guochang2 plays while root
    /// moves to the target and shrinks to 0.3 over 1 s. The whole chain takes 2T + G + 2.2 s; for
    /// example T = 1 and G = 2 gives 6.2 s.
    /// </summary>
    public void PlayAction(CallBack finished)
    {
        anim.Play("Guochang1");
        BodyEff.SetActive(true);
        Blocker.Instance.Block = true;
        Single<TimerMgr>.Instance.GlobalWait(gc1Length, () =>
        {
            anim.Play("Guochang2");
            TweenPosition.Begin(root.gameObject, 1.2f, centerTrans.localPosition);
            TweenScale.Begin(root.gameObject, 1.2f, Vector3.one * 1.2f);
            Single<TimerMgr>.Instance.GlobalWait(1.2f, () =>
            {
                //技能二音效
                SoundMgr.GetSingle().play_se("MS_attack_29");
                anim.Play("Guochang3");
                BurstEff.SetActive(true);
                Single<TimerMgr>.Instance.GlobalWait(gc3Length, () =>
                {
                    anim.Play("Guochang1");

                    Single<TimerMgr>.Instance.GlobalWait(gc1Length, () =>
                    {
                        anim.Play("Guochang2");
                        TweenPosition.Begin(root.gameObject, 1, targetTrans.localPosition + targetTrans.parent.localPosition);
                        TweenScale.Begin(root.gameObject, 1, Vector3.one * 0.3f);
                        Single<TimerMgr>.Instance.GlobalWait(1.0f, () =>
                        {
                            finished();
                        }
                        );
                    }
                        );
                }
                );
            }
            );
        }
        );
    }
    #endregion
}
