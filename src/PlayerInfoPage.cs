/*
 * Popup showing a player's profile. RefreshView requests attribute data for the uid in arg, and
 * AttrResponse fills the labels from the reply. OnAddFriend and OnDetail act on the returned user,
 * so they rely on that response having arrived.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using NetworkFrame;
using System;
using System.Security.Cryptography;
using UnityEngine;

public class PlayerInfoPage : View
{
    public PortraitUnit portrait;
    public UILabel title;
    public UILabel level;
    public UILabel name;
    public UILabel vip;
    public UILabel combat;
    public GameObject node1;
    public UserData mUserInfo;
    /// <summary>
    /// Placeholder values until the response arrives.
    /// </summary>
    void Awake()
    {
        node1.SetActive(false);
        portrait.SetInfo(-1,0);
        title.text = string.Empty;
        combat.text = "--";
        level.text = "--";
        vip.text = "--";
    }

    public void AttrResponse(uint id, object msg)
    {
        // Only the first user in the reply is used.
        UserDataMsg userDataMsg = (msg as AttrQueryMsg).data[0];

        mUserInfo = new UserData();
        mUserInfo.CopyFrom(userDataMsg);

        name.text = mUserInfo.Name;
        vip.text = mUserInfo.Vip.ToString();
        portrait.SetInfo((int)mUserInfo.Occupation, 0);
        combat.text = mUserInfo.FightValue.ToString();
        level.text = mUserInfo.Level.ToString();
        // node1 is shown only for other players and hidden when the returned UID is the local
        // player's.
        if (mUserInfo.UID == GameInfo.UID)
            node1.SetActive(false);
        else
            node1.SetActive(true);
        title.text = string.Empty;
    }

    public override void RefreshView()
    {
        if (string.IsNullOrEmpty(arg))
            return;

        NetworkArgument param = new NetworkArgument();
        param.AddParam("uid", arg);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_DATA_ATTR, param, AttrResponse);
    }


    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    public void OnAddFriend()
    {
        Single<GameInfo>.Instance.AddFriend(mUserInfo.UID, null);
    }

    public void OnDetail()
    {
        // The page name and its argument are joined by '&'.
        Single<UIHandler>.Instance.ShowPage("CharacterInfoPage&" + mUserInfo.UID);    
    }
}
