/*
 * The latest chat lines on the main screen, each drawn by a MiniChatNode, the newest last; a
 * click on it opens the chat page. ChatMsgData refreshes it when a line arrives.
 */
using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using UnityEngine;

public class MiniChatControl : View
{
    public ScrollViewHelper scrollHelper;
    public int count = 3;

    public override void RefreshView()
    {
        List<ChatInfo> chats = ChatMsgData.Instance.GetChats();
        scrollHelper.Data.Clear();
        for (int i = Mathf.Max(0, chats.Count - count); i < chats.Count; i++)
        {
            scrollHelper.Data.Add(chats[i]);
        }
        scrollHelper.Init(ScrollViewHelper.ScrollType.SetLast);
    }

    public void OnOpenChat()
    {
        Single<UIHandler>.Instance.ShowPage("ChatPage");
    }
}
