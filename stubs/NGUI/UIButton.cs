// Stand-in for NGUI's UIButton: runs its onClick delegates when its object is clicked (see
// UICamera.Notify), unless it is disabled, each through the program's hot-fix join when it has set
// one. A button with a collider is enabled as its collider is (a touch finds no collider that is
// off), and enabling it turns its collider on or off. Its state colours and sprite are kept, not drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public Color defaultColor = Color.white;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;
    // Whether a click plays the button's sound; there is no sound here.
    public bool PlaySe = true;
    // The program's join for each delegate of a click: true when it has handled the delegate itself.
    public static System.Func<UIButton, EventDelegate, bool> hotfix;
    [SerializeField] bool mIsEnabled = true;
    [SerializeField] string mNormalSprite;

    public bool isEnabled
    {
        get
        {
            Collider collider = GetComponent<Collider>();
            return enabled && (collider != null ? collider.enabled : mIsEnabled);
        }
        set
        {
            Collider collider = GetComponent<Collider>();
            if (collider != null) collider.enabled = value;
            else mIsEnabled = value;
        }
    }

    // The sprite shown in the normal state: setting it also sets the button's own sprite.
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null) sprite.spriteName = value;
        }
    }

    public void SetBtnState(bool enable)
    {
        isEnabled = enable;
    }

    void OnClick()
    {
        if (!isEnabled) return;
        if (hotfix == null)
        {
            EventDelegate.Execute(onClick);
            return;
        }
        foreach (EventDelegate del in onClick.ToArray())
        {
            if (!hotfix(this, del)) del.Execute();
        }
    }
}
