/*
 * Shows a countdown to an expiry time on a UILabel, refreshed every frame against server time.
 * Begin reuses or adds the component and sets the target, the format and an empty expiry message.
 * Update formats the remaining time and, once it runs out, shows the expiry message and calls
 * onFinished.
 */
using GameCore;
using UnityEngine;
using System;

public class DrawCountdownEffect : MonoBehaviour
{
    public UILabel CountdownLabel;
    public DateTime ExpiredTime;
    public TimeFormatType TimeFormat;
    public string MsgFormat;
    public string ExpiredMsg = string.Empty;
    public SpringPosition.OnFinished onFinished;
    public static DrawCountdownEffect Begin(UILabel label, DateTime expiredTime, string msgFormat = "{0}", TimeFormatType timeFormatType = TimeFormatType.Digital)
    {
        DrawCountdownEffect t = label.gameObject.GetComponent<DrawCountdownEffect>();
        if (t == null) t = label.gameObject.AddComponent<DrawCountdownEffect>();
        t.CountdownLabel = label;
        t.ExpiredTime = expiredTime;
        t.MsgFormat = msgFormat;
        t.TimeFormat = timeFormatType;
        t.ExpiredMsg = string.Empty;
        
        return t;
    }

    private void Update()
    {
        DateTime  curTime = ServerTime.Now;
        TimeSpan span = ExpiredTime - curTime;
        if (span.TotalSeconds > 0)
        {
            // Spans longer than one day (86400 seconds) are formatted with ToStringHour, shorter
            // ones with ToString.
            CountdownLabel.text = string.Format(MsgFormat, span.TotalSeconds > 86400 ? span.ToStringHour(TimeFormat) : span.ToString(TimeFormat));
        }
        else if(CountdownLabel.text != ExpiredMsg)
        {
            CountdownLabel.text = ExpiredMsg;
            if (onFinished != null) onFinished();
        }
    }
}
