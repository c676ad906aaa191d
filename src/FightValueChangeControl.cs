/*
 * Shows a popup when the fight value changes. Static SetFightValue shifts the previous target into
 * From and stores the new value in To, and ShowFightValueChange opens the control only when the
 * two differ, also running an achievement check. RefreshView puts From in the main label and plays
 * the up or down animation with the signed difference. The "FightValueChange" event starts a count
 * from From to To, and "FightValueAnimEnd" hides the control again.
 */
using UnityEngine;
using GameCore;

public class FightValueChangeControl : GameCore.View {
	
    [UIComponent("FightValueUpLabel")] private UILabel mFightValueUpLabel;
    [UIComponent("FightValueDownLabel")] private UILabel mFightValueDownLabel;

    [UIComponent("UpArrowSprite")] private GameObject mUpArrowSprite;
    [UIComponent("DownArrowSprite")] private GameObject mDownArrowSprite;
   
    [UIComponent("UpAnim")] private UIAnimController mUpAnim;
    [UIComponent("DownAnim")] private UIAnimController mDownAnim;

    [UIComponent("FightValueLabel")] private UILabel mFightValueLabel;
    [UIComponent("FightValueLine")] private CenterizedWidgetContainer mFightValueLine;
    
    private static int From;
    private static int To;

	void Awake () {
        UIComponentAttribute.InitComponents(gameObject, this);
        Single<EventManager>.Instance.AddListener("FightValueChange", OnFightValueChange);
        Single<EventManager>.Instance.AddListener("FightValueAnimEnd", OnInputUnlock);
	}

    public override void RefreshView()
    {
        // Up branch example: From 1200, To 1350 gives "+150". Down branch: From 1350, To 1200
        // gives "-150", because a negative int already prints its minus sign. A zero delta also
        // takes the down branch.
        int delta = To - From;
        mFightValueLabel.text = From.ToString();

        if (delta > 0)
        {
            mFightValueUpLabel.text = "+" + (To - From).ToString();
            // Both animations are stopped before one plays, so a change arriving mid-animation
            // restarts cleanly.
            mUpAnim.Stop();
            mDownAnim.Stop();
            mUpAnim.Play();
        }
        else
        {
            mFightValueDownLabel.text = (To - From).ToString();
            mUpAnim.Stop();
            mDownAnim.Stop();
            mDownAnim.Play();
        }
    }

   
    void OnFightValueChange()
    {
        DigitalChangeEffect.Begin(mFightValueLabel, From, To, 10, null);
    }

    void OnInputUnlock()
    {
        Single<UIHandler>.Instance.HideControl("FightValueChangeControl");
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener("FightValueChange", OnFightValueChange);
        Single<EventManager>.Instance.RemoveListener("FightValueAnimEnd", OnInputUnlock);
    }

    public static void SetFightValue(int curValue)
    {
        // The first call leaves From at the static default 0. Calling with 100 and then 120 leaves
        // From 100 and To 120.
        From = To;
        To = curValue;
    }

    public static void ShowFightValueChange()
    {
        if (From != To)
        {
            Single<UIHandler>.Instance.ShowControl("FightValueChangeControl");
            Single<AchievementData>.Instance.CheckGetNewAchieve(true);
        }
    }
}
