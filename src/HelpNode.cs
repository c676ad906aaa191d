/*
 * Shows the object passed to SetInfo in its tip label; a non-string argument sets the text to
 * null.
 */
using UnityEngine;

public class HelpNode : Node {

    public UILabel tip;
    public override void SetInfo(object obj)
    {
        string info = obj as string;
        tip.text = info;
    }
}
