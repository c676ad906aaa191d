/*
 * Shows a short pop-up message. SetInfo sets the text, plays a sound and restarts the timer at 0.
 * Update then fades the text in, holds it, floats it upward while fading out, and finally hides
 * it. isEnd reports when the timer has passed the full duration.
 */
using UnityEngine;

/// <summary>
/// 好友邀请冒字
/// </summary>
public class InvitionPopUnit : Node
{
    public UILabel tip;
    public UIWidget widget;
    public Transform moveTrans;

    private bool disappear = false;
    /// <summary>
    /// -1 means idle; otherwise it holds elapsed time through the fade, hold and exit phases.
    /// </summary>
    private float t = -1;
    public float StayTime = 2f;
    public float FadeTime = 0.5f;
	
    public void SetInfo(string msg)
    {
        tip.text = msg;
        t = 0.0f;
        widget.alpha = 0.0f;
        moveTrans.localPosition = Vector3.zero;
        Go.SetActive(true);
        SoundMgr.GetSingle().play_se("ui_lowsuccess");
    }

    public bool isEnd
    {
        get
        {
            return t > FadeTime + StayTime;
        }
    }
    void Update()
    {
        if (t >= 0)
        {
            // With the defaults (FadeTime 0.5, StayTime 2), t runs at double speed here, so alpha
            // 2t reaches 1 after 0.25 s. The text then holds until t = 2, and from 2 to 2.5 yspeed
            // falls from 1 to 0 as the text rises 4 units per frame and fades. Past 2.5 it is
            // hidden and t returns to -1, so isEnd is true only until that frame.
            if (t < FadeTime)
            {
                t += Time.deltaTime * 2;
                widget.alpha = Mathf.Lerp(0, 1, 2 * t);
                if (t > FadeTime)
                {
                    widget.alpha = 1;
                }
            }
            else if (t > FadeTime + StayTime)
            {
                t += Time.deltaTime;
                Go.SetActive(false);
                t = -1;
            }
            else if (t > StayTime)
            {
                t += Time.deltaTime;
                float yspeed = Mathf.Sin((FadeTime + StayTime - t) / FadeTime * Mathf.PI / 2f);
                moveTrans.localPosition += Vector3.up * 4 * yspeed;
                widget.alpha = yspeed;
            }
            else
            {
                t += Time.deltaTime;
            }
        }

    }
}
