/*
 * Animates a UIProgressBar from one value to another, either linearly over a duration or with
 * NGUI's spring, with a looping sound while it moves. Begin reuses or adds the component, sets the
 * range and mode, and starts the loop sound unless IsFinished already reports the new range done.
 * Update steps the value each frame and calls End, which disables the component, runs both
 * callbacks, stops the loop sound and plays a full-bar sound when the bar has reached 1.
 */
using UnityEngine;

[RequireComponent(typeof(UIProgressBar))]
public class ProgressBarEffect : MonoBehaviour
{
	public float From;
	public float To;
    public UIProgressBar ProgressBar;
    public PanelMoveType MoveType = PanelMoveType.Spring;
	protected float mCurValue;
    public float Threshold = 0.001f;    
	public float CurValue
	{
		get { return mCurValue; }
		set
		{
            mCurValue = Mathf.Clamp01(value);
		}
	}
    public float Strength;
    public float Elapsed;
    public float Duration;
    public System.Action onFinished;
    public bool PlaySound;
    public System.Action Callback;

    void Update()
    {
        Elapsed += Time.deltaTime;
        if (mCurValue != To)
        {
            if (MoveType == PanelMoveType.Linear)
            {
                // Linear mode treats Strength as a duration in seconds: with From 0, To 1 and
                // strength 2, the bar shows 0.5 after one second, and Lerp's clamp holds it at To
                // once Elapsed passes Duration.
                mCurValue = Mathf.Lerp(From, To, Elapsed / Duration);
            }
            else
            {
                CurValue = NGUIMath.SpringLerp(mCurValue, To, Strength, Time.deltaTime);
            }
                
            if(ProgressBar != null) 
                ProgressBar.value = CurValue;
            // A non-positive Strength ends the effect on its first step; otherwise it ends within
            // Threshold of To, leaving the bar at the last stepped value.
            if (Strength <= 0f || Mathf.Abs(mCurValue - To) < Threshold)
            {
                End();
            }
        }
        else
        {
            End();
        }
    }

    void End()
    {
        this.enabled = false;
        if (onFinished != null) onFinished();
        if (Callback != null) Callback();
        if (PlaySound)
        {
            SoundMgr.GetSingle().stop_se();
        }
        // The full-bar sound depends on the bar's value at the end, not on To.
        if (ProgressBar.value >= 1f)
        {
            SoundMgr.GetSingle().play_se("ui_barfull", false, 0f, false);
        }
    }

	public static ProgressBarEffect Begin(UIProgressBar progress, float from, float to, float strength, PanelMoveType moveType = PanelMoveType.Spring, bool playSound = true, System.Action callback = null)
	{
        ProgressBarEffect t = progress.gameObject.GetComponent<ProgressBarEffect>();

        if (t == null) t = progress.gameObject.AddComponent<ProgressBarEffect>();
        t.MoveType = moveType;
        t.ProgressBar = progress;
        t.From = from;
        t.To = to;
		t.Strength = strength;
		t.CurValue = from;
        t.Elapsed = 0;
        t.Duration = strength;
        t.enabled = true;
        t.Callback = callback;
        t.PlaySound = playSound;
        // IsFinished reads the fields just set, so a zero strength or an empty range plays no loop
        // sound.
        if (!IsFinished(progress) && t.PlaySound)
        {
            SoundMgr.GetSingle().play_se("ui_progressbar", true, 0f, true);
        }
	
		return t;
	}

    public static ProgressBarEffect Begin(UIProgressBar progress, float to, float strength, PanelMoveType moveType = PanelMoveType.Spring, bool playSound = true, System.Action callback = null)
    {
        ProgressBarEffect t = progress.gameObject.GetComponent<ProgressBarEffect>();

        if (t == null) t = progress.gameObject.AddComponent<ProgressBarEffect>();
        t.MoveType = moveType;
        t.ProgressBar = progress;
        t.From = progress.value;
        t.To = to;
        t.Strength = strength;
        t.CurValue = t.From;
        t.Elapsed = 0;
        t.Duration = strength;
        t.enabled = true;
        t.Callback = callback;
        t.PlaySound = playSound;
        if (!IsFinished(progress) && t.PlaySound)
        {
            SoundMgr.GetSingle().play_se("ui_progressbar", true, 0f, true);
        }

        return t;
    }

    public static bool IsFinished(UIProgressBar progress)
    {
        ProgressBarEffect tween = progress.GetComponent<ProgressBarEffect>();
        if (tween == null)
            return false;
        return tween.CurValue == tween.To || (tween.Strength <= 0f || Mathf.Abs(tween.CurValue - tween.To) < tween.Threshold);
    }
}
