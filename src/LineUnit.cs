using UnityEngine;

/// <summary>
/// Shows one line of text in its label.
/// </summary>
public class LineUnit : MonoBehaviour {
    public UILabel Label;
    public void SetInfo(string content)
    {
        Label.text = content;

    }
}
