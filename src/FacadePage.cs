using UnityEngine;
using GameCore;

/// <summary>
/// The title screen after the logo: a touch anywhere on it calls Touch, which lets the boot go on
/// to the login.
/// </summary>
public class FacadePage : View
{
    public System.Action Touch;

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick = OnTouch;
    }

    void OnTouch(GameObject go)
    {
        if (Touch != null)
        {
            Touch();
        }
    }
}
