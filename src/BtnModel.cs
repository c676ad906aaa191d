/*
 * BtnInfo holds one button's widgets; BtnModel carries the state and handler that a button view
 * applies.
 */
using UnityEngine;

public class BtnInfo : MonoBehaviour
{
    public UILabel BtnLable;
    public UISprite BtnSprite;
    public UISprite BtnFrame;
    public BoxCollider BtnCollider;
}

public class BtnModel
{
    public bool IsEnabled = true;
    public bool UseLabelColor;
    public bool IsActived = true;
    public Color EnableColor;
    public Color DisableColor;
    public string LabelMsg = string.Empty;
    
    public string SpriteName = string.Empty;
    public EventDelegate EventHandler = new EventDelegate();
    public object EventArgs;

    /// <summary>
    /// Uses white for the enabled state and grey (0.66 on each channel) for the disabled one.
    /// </summary>
    public BtnModel()
    {
        UseLabelColor = true;
        EnableColor = Color.white;
        DisableColor = new Color(0.66f, 0.66f, 0.66f);
    }
}
