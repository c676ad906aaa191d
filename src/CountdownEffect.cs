/*
 * Drives a UILabel as a live countdown to a server-time deadline, rewriting the text every frame
 * and switching to ExpiredMsg once the deadline passes.
 */
using System;
using GameCore;
using UnityEngine;

public class CountdownEffect : MonoBehaviour
{
    public UILabel CountdownLabel;
    public DateTime ExpiredTime;
    public TimeFormatType TimeFormat;
    public string MsgFormat;
    public string ExpiredMsg = string.Empty;
    public SpringPosition.OnFinished onFinished;
    public bool WithSecond = false;
    /// <summary>
    /// Reuses a CountdownEffect already on the label's object, so repeated calls retarget one
    /// countdown rather than stacking components; ExpiredMsg resets to empty each time.
    /// </summary>
    public static CountdownEffect Begin(UILabel label, DateTime expiredTime, string msgFormat = "{0}", TimeFormatType timeFormatType = TimeFormatType.Digital, bool withSecond = false)
    {
        CountdownEffect reduceControl = label.gameObject.GetComponent<CountdownEffect>();
        if(reduceControl == null)
        {
            reduceControl = label.gameObject.AddComponent<CountdownEffect>();
        }
        reduceControl.CountdownLabel = label;
        reduceControl.ExpiredTime = expiredTime;
        reduceControl.MsgFormat = msgFormat;
        reduceControl.TimeFormat = timeFormatType;
        reduceControl.ExpiredMsg = string.Empty;
        reduceControl.WithSecond = withSecond;
        return reduceControl;
    }

    void Update()
    {
        DateTime now = ServerTime.Now;
        TimeSpan deltaTime = ExpiredTime - now;
        if (deltaTime.TotalSeconds > 0)
        {
            CountdownLabel.text = string.Format(MsgFormat, WithSecond ? deltaTime.ToString(TimeFormat) : deltaTime.ToStringWithoutS(TimeFormat));
        }
        else if(CountdownLabel.text != ExpiredMsg)
        {
            // Runs once: after this the label equals ExpiredMsg, so later frames skip the branch
            // and onFinished fires a single time; if the label already showed ExpiredMsg, it never
            // fires.
            CountdownLabel.text = ExpiredMsg;
            if (onFinished != null)
                onFinished();
        }
    }
}
