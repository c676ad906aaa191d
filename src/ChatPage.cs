/*
 * Chat window page with one tab button per channel. It highlights the selected tab, decides
 * whether the input area or a notice is shown, and passes the channel to the embedded ChatUnit.
 * The tab is carried in the inherited arg string: each tab handler writes an index into arg and
 * reruns RefreshView, and ChatIndexToChannel turns that index into a CHANNEL. RefreshView also
 * registers OnClose with the Blocker so that closing returns to the previous page.
 */
using UnityEngine;
using GameCore;
using System.Collections.Generic;
using System;

public class ChatPage : View
{
    /// <summary>
    /// btns, lables and btn_objs are read by the same tab index, so lables needs at least as many
    /// entries as btns.
    /// </summary>
    public List<UISprite> btns;
    public List<UILabel> lables;
    public List<GameObject> btn_objs;
    public ChatUnit chatUnit;
    public GameObject root;
    public GameObject chatObj;
    public GameObject tip;
    public UILabel chatLimit;

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    void Awake()
    {
        // Before any RefreshView, the tab at index 0 is drawn as selected and all other tabs as
        // unselected.
        for (int i = 0; i < btns.Count; i++)
        {
            if (i == 0)
            {
                btns[i].spriteName = "login_select";
                lables[i].color = Color.white;
            }
            else
            {
                btns[i].spriteName = "common_frame_bg";
                lables[i].color = GameInfo.Instance.FontBlueColor;
            }
        }
    }

    public CHANNEL ChatIndexToChannel(int index)
    {
        // Tab indices are offset by one from the enum, so index 0 gives the enum value 1 and index
        // 2 gives 3.
        return (CHANNEL)(index + 1);
    }

    public override void RefreshView()
    {
        base.RefreshView();
        CHANNEL curChat = CHANNEL.WORLD;

        // A null or empty arg keeps WORLD. A non-empty arg must be an integer string, because
        // int.Parse throws otherwise.
        if (!string.IsNullOrEmpty(arg))
        {
            curChat = ChatIndexToChannel(int.Parse(arg));
        }

        for (int i = 0; i < btns.Count; i++)
        {
            if (ChatIndexToChannel(i) == curChat)
            {
                btns[i].spriteName = "login_select";
                lables[i].color = Color.white;
            }
            else
            {
                btns[i].spriteName = "common_frame_bg";
                lables[i].color = GameInfo.Instance.FontBlueColor;
            }
        }

        // The third tab is shown only when the player belongs to a club, meaning the club id is
        // positive.
        btn_objs[2].SetActive(GameInfo.UserInfo.club.id > 0);
        // The ChatLimitLv base config value is stored as text. It sets the level gate below and
        // also fills the limit label text.
        int chatLv = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("ChatLimitLv").val);
        chatLimit.text = Localization.Get("chatlimit", chatLv);

        // The INVENTION channel hides the input in favour of the tip. On other channels, a player
        // below the level limit sees the limit label instead of the input.
        if (curChat == CHANNEL.INVENTION)
        {
            chatObj.SetActive(false);
            tip.SetActive(true);

            chatLimit.enabled = false;
        }
        else
        {
            if (GameInfo.UserInfo.Level < chatLv)
            {
                chatLimit.enabled = true;
                chatObj.SetActive(false);
            }
            else
            {
                chatObj.SetActive(true);
                chatLimit.enabled = false;
            }

            tip.SetActive(false);
        }

        Debug.Log(curChat);
        // Init goes through TimerMgr with a zero delay instead of being called directly. The
        // lambda captures this call's curChat.
        Single<TimerMgr>.Instance.Wait(0f, () =>
            {
                chatUnit.Init(curChat);
            });


        Blocker.Instance.SetCallback(OnClose);
    }

    public void OnClose()
    {
        UIHandler.Instance.ShowLastPage();
    }

    public void OnWordChat()
    {
        // The three tab handlers write "0", "1" or "2", which map through ChatIndexToChannel to
        // the enum values 1, 2 and 3.
        arg = "0";
        RefreshView();
    }

    public void OnTeamChat()
    {
        arg = "1";
        RefreshView();
    }

    public void OnClubChat()
    {
        arg = "2";
        RefreshView();
    }
}
