using UnityEngine;

/// <summary>
/// The guide's message box: the guide girl's line, or a story wish tip on the main page, which
/// keeps it where it stands.
/// </summary>
public class GuideMsgDialog : GuideTip
{
    public void Show(string msg)
    {
        Show(msg, transform.localPosition, 0);
    }
}
