/*
 * Shows a short popup for a gained achievement or title and animates it with a time counter t that
 * Update advances. SetInfo picks one of three layouts from the message, resets t to 0, hides the
 * widget, and plays a sound and the animation. Update fades the popup in, holds it, slides it up
 * while fading out, then deactivates it and sets t back to -1. isEnd reports when t has passed the
 * full stay and fade time.
 */
using GameCore;
using UnityEngine;
using System;

/// <summary>
/// 获取成就的小弹板
/// </summary>
public class AchievePopUnit : Node
{
    public UILabel GetLabel;
    public UISprite IconSprite;
    public GameObject FlagObj;

    public UILabel tip;
    public UILabel title;

    public UIWidget widget;
    public Transform moveTrans;

    private bool disappear = false;

    public UIAnimController animController;

    /// <summary>
    /// Animation clock; -1 means idle, and Update does nothing until SetInfo starts it.
    /// </summary>
    private float t = -1f;

    public float StayTime = 2f;
    public float FadeTime = 0.5f;

    public void SetInfo(string msg)
    {
        int title_id = 0;
        // A number is read as a title id. Text containing '&' is read as icon&getText&tipText,
        // with any missing part left empty. Anything else is shown as plain tip text.
        if (int.TryParse(msg, out title_id)){
            LabelModel data = TitleHelper.GetTitleLabelStyle(title_id);

            tip.text = Localization.Get(4428);
            title.enabled = true;
            BasicHelper.SyncLabel(title, data);
          
            GetLabel.text = Localization.Get(4427);
            FlagObj.SetActive(true);
            IconSprite.gameObject.SetActive(false);
        }else if (msg.Contains("&"))
        {
            //special case
            string[] infos = msg.Split('&');
            string icon = (infos.Length > 0 ? infos[0] : string.Empty);
            string getText = (infos.Length > 1 ? infos[1] : string.Empty);
            string tipText = (infos.Length > 2 ? infos[2] : string.Empty);

            tip.text = tipText;
            title.enabled = false;

            GetLabel.text = getText;
            FlagObj.SetActive(false);
            IconSprite.spriteName = icon;
            IconSprite.gameObject.SetActive(true);

        }else
        {
            tip.text = msg;
            title.enabled = false;

            GetLabel.text = Localization.Get(4427);
            FlagObj.SetActive(true);
            IconSprite.gameObject.SetActive(false);
        }
      
      
        t = 0f;
        widget.alpha = 0;
        moveTrans.localPosition = Vector3.zero;
        Go.SetActive(true);
        SoundMgr.GetSingle().play_se("ui_lowsuccess");
        animController.Stop();
        animController.Play();
     
    }

    public bool isEnd
    {
        get
        {
            return this.t > FadeTime+StayTime;
        }
    }

    void Update()
    {
        if (t >= 0)
        {
            if (t < FadeTime)
            {
                // The clock advances at double speed here; alpha reaches 1 at t = 0.5 and is
                // forced to 1 once t passes FadeTime.
                t += Time.deltaTime * 2;

                widget.alpha = Mathf.Lerp(0, 1, t *2);

                if (t > FadeTime)
                    widget.alpha = 1;
            }

            else if (t > StayTime + FadeTime)
            {
                t += Time.deltaTime;
                Go.SetActive(false);
                t = -1f;
            }
            else if (t > StayTime)
            {
                t += Time.deltaTime;
                // v falls from 1 at t = StayTime to 0 at StayTime + FadeTime. It drives both alpha
                // and a shrinking upward step each frame.
                var v = Mathf.Sin( (StayTime + FadeTime - t)  /FadeTime*Mathf.PI/2);
                moveTrans.localPosition += Vector3.up *4* v;
                widget.alpha = v;
                
            }else {
                t += Time.deltaTime;

            }
        }
    }
}
