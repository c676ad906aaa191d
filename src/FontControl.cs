/*
 * Shows the FontControl template with a message in its label, or destroys it. Show returns the
 * component only if the callback has run by the time ShowControl returns; otherwise it returns
 * null.
 */
using System;
using GameCore;
using UnityEngine;
public class FontControl : View {
    public UILabel Templabel;

    public static FontControl Show(string msg = "")
    {
        FontControl fontControl = null;
        Single<UIHandler>.Instance.ShowControl(UITemplateName.FontControl.ToString(), delegate(GameObject control)
        {
            fontControl = control.GetComponent<FontControl>();
            fontControl.Templabel.text = msg;
        });
        return fontControl;
    }

    public static void Hide()
    {
        Single<UIHandler>.Instance.DestroyControl(UITemplateName.FontControl.ToString());
    }
}
