/*
 * One-to-one chat page. A friend list built from ChatMsgData.historyChatFriend sits beside a
 * ChatUnit on the PRIVATE channel for the chosen uid. While the page is enabled, it listens for
 * SwitchChatUID, which FriendChatNode raises, and reacts by setting the uid, rebuilding the list
 * and reinitializing the chat. RefreshView moves tagged friends to the front, syncs friend data,
 * and in the callback either opens the uid given in arg or simply refreshes the list.
 */
using UnityEngine;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;

public class PrivateChatPage : View
{
    public ChatUnit chatUnit;
    public ScrollViewHelper scrollViewHelper;
    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }

    void OnEnable()
    {
        Single<EventManager>.Instance.AddListener<string>("SwitchChatUID", SwitchChatUID);
    }

    void OnDisable()
    {
        Single<EventManager>.Instance.RemoveListener<string>("SwitchChatUID", SwitchChatUID);
    }

    public void OnClose()
    {
        UIHandler.Instance.ShowLastPage();
    }

    public void SwitchChatUID(string uid)
    {
        chatUnit.CHANNEL_UID = uid;

        refreshFriendList();

        chatUnit.Init(CHANNEL.PRIVATE);
    }

    void SetTop(string uid)
    {
        // Removing and then inserting at index 0 moves the uid to the front without duplicating
        // it.
        ChatMsgData.Instance.historyChatFriend.Remove(uid);
        ChatMsgData.Instance.historyChatFriend.Insert(0, uid);
    }

    void refreshFriendList()
    {
        scrollViewHelper.Data.Clear();
        for (int i = 0; i < ChatMsgData.Instance.historyChatFriend.Count; i++)
        {
            // History uids with no entry in RoleDtailInfoDic are left out of the list.
            if(FriendData.Instance.RoleDtailInfoDic.ContainsKey(ChatMsgData.Instance.historyChatFriend[i]))
            {
                scrollViewHelper.Data.Add(FriendData.Instance.RoleDtailInfoDic.GetElement(ChatMsgData.Instance.historyChatFriend[i]));
            }
        }

        //no scroll pos
        if (UIHandler.Instance.GetPageInfo("PrivateChatPage").pop)
        {
            scrollViewHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
            UIHandler.Instance.GetPageInfo("PrivateChatPage").pop = false;
        }
        else
        {
            scrollViewHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
        }
    }

    public override void RefreshView()
    {
        //history friend refresh local list
        foreach (var item in FriendData.Instance.tags)
        {
            ChatMsgData.Instance.historyChatFriend.Remove(item);
            ChatMsgData.Instance.historyChatFriend.Insert(0, item);
        }

        Single<FriendData>.Instance.SyncChatFrinend(()=>
            {

                // arg is used once: the friend is moved to the top and opened, then arg is cleared
                // so the next refresh only rebuilds the list.
                if (!string.IsNullOrEmpty(arg))
                {
                    SetTop(arg);
                    SwitchChatUID(arg);
                    chatUnit.Init(CHANNEL.PRIVATE);
                    arg = string.Empty;
                }
                else
                {
                    refreshFriendList();
                    chatUnit.RefreshView();
                }
            });
    }
}
