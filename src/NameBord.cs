/*
 * Floating name plate that fills the name, level, title and club labels and centres them. One
 * SetInfo overload serves other players' messages, one the local player's UserData and one NPCs.
 * SetState shows or hides the plate and records which it did in isActive.
 */
using GameCore;
using UnityEngine;
using NetworkFrame;
using System.Security.Cryptography;
using CodeStage.AntiCheat.ObscuredTypes;


public class NameBord : Node
{
    public UILabel name;
    public UILabel level;
    public UILabel title;
    public UILabel club;
    public UIWidget widget;

    public UISprite bg;
    /// <summary>
    /// Shared by all plates: each non-local SetInfo increments it and uses it modulo 50, so the
    /// 50th call yields depth 0.
    /// </summary>
    static int depth = 0;
    string colorYellow;
    string colorBlue;

    public Transform offset;
    bool active = false;
    /// <summary>
    /// Prepares the yellow and blue NGUI color prefixes; text is wrapped as prefix + text + '[-]'.
    /// </summary>
    void Awake()
    {
        club.color = GameCore.Utility.GetColorFrom255(255, 252, 0, 255);
        name.color = Color.white;
        colorYellow = GameCore.Utility.Convert255toString(255, 252, 0);
        colorBlue = GameCore.Utility.Convert255toString(52, 176, 255);
    }

    public bool isActive
    {
        get
        {
            return active;
        }
    }
    public void SetState(bool show)
    {
        Go.SetActive(show);
        active = show;
    }
    public void SetInfo(SimpleUserDataMsg userData)
    {
        // The background takes the cycled depth and every label one above it, so text stays over
        // its own background.
        int depthD = (++depth) % 50;

        bg.depth = depthD;
        club.depth = title.depth = name.depth = level.depth = depthD + 1;

        name.text =  userData.name;
        level.text = colorYellow +  "Lv." + userData.lv + "[-] " ;
        // The level label sits left of the name by the name's width, and offset moves right by
        // half their combined width to centre the pair.
        level.transform.localPosition = new Vector3(-name.localSize.x, level.transform.localPosition.y, 0);
        offset.localPosition = new Vector3((name.localSize.x + level.localSize.x) / 2, 0, 0);
        if (userData.PresentTitle > 0)
        {
            // The title row is fetched by PresentTitle, and its id selects the label style.
            JDNTitle title_info = StaticDatar.GetSingle().m_NTitle_dic.GetElement(userData.PresentTitle);
            LabelModel labelModel = TitleHelper.GetTitleLabelStyle(title_info.id);
            title.SyncLabel(labelModel);
        }
        else
        {
            title.text = string.Empty;
        }

        name.color = Color.white;
        if (userData.club!=null && userData.club.id > 0  && !string.IsNullOrEmpty(userData.club.name))
        {
            club.text = "<" + userData.club.name + ">";
        }
        else
        {
            club.text = string.Empty;
        }
    }

    public void SetInfo(UserData userData)
    {
        // The local player's plate uses a fixed depth of 60, above the 0 to 50 range the cycling
        // depth produces.
        int depthD = 60;

        bg.depth = depthD;
        club.depth = title.depth = name.depth = level.depth = depthD + 1;
        widget.alpha = 1.0f;
        name.text =   colorBlue + userData.Name + "[-]";
        level.text = colorYellow + "Lv." + userData.Level + "[-] ";
        offset.localPosition = new Vector3((name.localSize.x + level.localSize.x) / 2, 0, 0);
        level.transform.localPosition = new Vector3(-name.localSize.x, level.transform.localPosition.y, 0);
        // The title here is read from GameInfo.UserInfo, not from the userData argument.
        if (GameInfo.UserInfo.PresentTitle > 0 )
        {
            LabelModel labelModel = TitleHelper.GetTitleLabelStyle(GameInfo.UserInfo.PresentTitle);
            title.SyncLabel(labelModel);
        }
        else
        {
            title.text = string.Empty;
        }

        if (userData.club != null && userData.club.id > 0 && !string.IsNullOrEmpty(userData.club.name))
        {
            club.text = "<" + userData.club.name + ">";
        }
        else
        {
            club.text = string.Empty;
        }
    }

    /// <summary>
    /// NPC plates have no level or club, and the title shows white with a yellow bottom gradient.
    /// </summary>
    public void SetInfo(string npc_name, string npc_title)
    {
        int depthD = (++depth) % 50;

        bg.depth = depthD;
        club.depth = title.depth = name.depth = level.depth = depthD + 1;
        name.text = colorYellow + npc_name + "[-]";
        level.text = string.Empty;
        offset.localPosition = new Vector3((name.localSize.x + level.localSize.x) / 2, 0, 0);
        title.text = npc_title;
        title.color = Color.white;
        title.gradientBottom = Color.yellow;
        club.text = string.Empty;
        level.text = string.Empty;
    }
}
