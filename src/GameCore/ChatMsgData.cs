using System.Collections.Generic;
using NetworkFrame;

namespace GameCore
{
    /// <summary>
    /// The chat lines of the session, all channels in one list (oldest first, the newest
    /// MaxChats kept), the chat view that shows them (and the main screen's mini chat), the friends chatted with in private (latest
    /// first) and when the player may speak again.
    /// </summary>
    public class ChatMsgData : Single<ChatMsgData>
    {
        public const int MaxChats = 200;
        public ChatUnit ActiveChatUnt;
        public List<string> historyChatFriend = new List<string>();
        public long nextSeconds;
        private List<ChatInfo> mChats = new List<ChatInfo>();

        /// <summary>
        /// Seconds to wait between two lines the player sends.
        /// </summary>
        public int GetWaitTime
        {
            get
            {
                return StaticDatar.G.m_base_dic.ContainsKey("ChatWaitTime") ? int.Parse(StaticDatar.G.m_base_dic["ChatWaitTime"].val) : 0;
            }
        }

        public List<ChatInfo> GetChats()
        {
            return mChats;
        }

        public void UpdateChats(ChatInfo info)
        {
            if (info.skin == null)
            {
                info.skin = new List<int>();
            }
            mChats.Add(info);
            if (mChats.Count > MaxChats)
            {
                mChats.RemoveAt(0);
            }
            if (ActiveChatUnt != null)
            {
                ActiveChatUnt.RefreshView();
            }
            UnityEngine.GameObject mini = Single<UIHandler>.Instance.GetControl("MiniChatControl");
            if (mini != null && mini.activeInHierarchy)
            {
                mini.GetComponent<View>().RefreshView();
            }
        }

        /// <summary>
        /// Adds a system line of the client's own to a channel.
        /// </summary>
        public void PushMsg(string msg, CHANNEL channel)
        {
            ChatInfo info = new ChatInfo();
            info.id = "c";
            info.cid = (int)channel;
            info.type = (int)ChatType.TIP;
            info.msg = msg;
            info.time = ServerTime.Instance.ConvertToTimestamp(ServerTime.Now).ToString();
            UpdateChats(info);
        }

        /// <summary>
        /// Sends a line to the active view's channel (to the friend it shows, in private) through
        /// the message center, and starts the wait before the next one.
        /// </summary>
        public void Send(string msg, string args, MSG_TYPE type)
        {
            if (ActiveChatUnt == null)
            {
                return;
            }
            ChatInfo info = new ChatInfo();
            info.cid = (int)ActiveChatUnt.CurChat;
            info.type = (int)type;
            info.msg = msg;
            info.args = args;
            info.time = ServerTime.Instance.ConvertToTimestamp(ServerTime.Now).ToString();
            if (ActiveChatUnt.CurChat == CHANNEL.PRIVATE)
            {
                info.tar = ActiveChatUnt.CHANNEL_UID;
                historyChatFriend.Remove(info.tar);
                historyChatFriend.Insert(0, info.tar);
            }
            MessageCenter.GetSingle().SendMsg("chat", info);
            nextSeconds = ServerTime.Instance.ConvertToTimestamp(ServerTime.Now) / 1000 + GetWaitTime;
        }

        public void RemoveChatByChannel(int cid)
        {
            mChats.RemoveAll(info => info.cid == cid);
        }

        public void Clear()
        {
            mChats.Clear();
            historyChatFriend.Clear();
            nextSeconds = 0;
            ActiveChatUnt = null;
        }
    }
}
