/*
 * Shows one career entry on the role selection screen. SetInfo stores the career id and picks the
 * icon and highlight sprites, so it must run before the other methods, which all read mCareer.
 * UpdateSate recolours the entry by comparing that id with SelectServerState's current career and
 * by checking whether a role exists for it. OnBtnSelect sends the id out as a "SwitchCareer"
 * event.
 */
using System;
using UnityEngine;

public class CareerNode : Node
{
    public UISprite icon;
    public UILabel name;
    public UISprite name_bg;
    public GameObject eff;
    public UIButton btn;

    /// <summary>
    /// Career id set by SetInfo and used as the key by hasRole, UpdateSate and the SwitchCareer
    /// event.
    /// </summary>
    int mCareer;

    public UISprite light;

    bool hasRole
    {
        get
        {
            return Single<SelectServerState>.Instance.GetRoleByCareer(mCareer) != null;
        }
    }

    public void SetInfo(JDNClass career)
    {
        mCareer = career.id;
        if (!string.IsNullOrEmpty(career.endes))
        {
            icon.spriteName = career.endes.ToLower();
        }
        name.text = career.name;

        if (!string.IsNullOrEmpty(career.endes))
        {
            // The highlight sprite name is the icon name plus "_l". When endes is empty, both
            // sprites keep their old names, but MakePixelPerfect still runs.
            light.spriteName = career.endes.ToLower() + "_l";
        }
        light.MakePixelPerfect();
    }

    /// <summary>
    /// Static, so it is shared by every CareerNode: the SDK select-career event goes out on the
    /// first click on any node, and never again while this stays false.
    /// </summary>
    static bool firstTimeClick = true;
    public void UpdateSate()
    {
        if (Single<SelectServerState>.Instance.curCareer == mCareer)
        {
            eff.SetActive(true);
            name.color = Color.white;
            icon.color = Color.white;
            light.enabled = true;
            light.color = Color.white;
        }
        else
        {
            // The current career is white with its effect on. A career that already has a role is
            // gray with a gray highlight. Any other career gets a gray name, a tinted icon and no
            // highlight.
            if (hasRole)
            {
                name.color = Color.gray;
                icon.color = Color.gray;
                light.enabled = true;
                light.color = Color.gray;
            }
            else
            {
                name.color = Color.gray;
                icon.color = new Color(0, 0.5f, 1);
                light.enabled = false;
            }

            eff.SetActive(false);
        }
    }

    public void OnBtnSelect()
    {
        Debug.Log("OnBtnSelect");
        Single<GameCore.EventManager>.Instance.SendEvent("SwitchCareer", mCareer);

        if (firstTimeClick)
        {
            firstTimeClick = false;
            SDKManager.OnGameEvent(GameEvent.SELECT_CAREER);
        }

    }

}
