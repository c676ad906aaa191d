/*
 * Chat panel that lists one channel's messages from ChatMsgData and sends new text through
 * ChatMsgData.Send. OnEnable and Init register the instance as ChatMsgData.Instance.ActiveChatUnt,
 * and OnDisable clears it; OnConfirm reads the channel and the private uid back through that
 * active unit. Before a send goes out, it passes the level, empty-input, word-filter, online,
 * freeze and repeat checks in that order. A one-second global timer named "NextChatWait" counts
 * down the send cooldown on the button. Face units are pooled in a queue so they can be reused.
 */
using System.Collections.Generic;
using GameCore;
using NetworkFrame;
using UnityEngine;

public class ChatUnit : View
{
    /// <summary>
    /// Chooses which localized placeholder Awake gives the input field.
    /// </summary>
    public bool mini_model;
    public UIInput inputBtn;
    public UIButton voiceBtn;
    public Transform chatRoot;
    public ScrollViewHelper scrollHelper;
    public UILabel btnLabel;
    public BoxCollider confirmBtnBoxcollider;
    public BoxCollider inputBtnBoxcollider;
    public BoxCollider voiceBtnBoxcollider;
    private CHANNEL curChat = CHANNEL.WORLD;

    public static Color msgColor = Utility.GetColorFrom255(97, 214, 246, 255);

    public CHANNEL CurChat
    {
        get { return curChat; }
        set { curChat = value; }
    }

    public int full_screen_count = 6;
    /// <summary>
    /// Maximum input length, passed both to InitUIInput and to FilterMask.
    /// </summary>
    public int limit = 36;

    string fontColor = Utility.Convert255toString(97, 214, 246);
    /// <summary>
    /// The counterpart uid for the PRIVATE channel. RefreshView keeps a private message when either
    /// its tar or its uid equals this value.
    /// </summary>
    string private_channel_uid = string.Empty;
    public string CHANNEL_UID
    {
        get { return private_channel_uid; }
        set { private_channel_uid = value; }
    }

    public ChatFaceUnit chatFaceUnit;
    /// <summary>
    /// Pool of deactivated face units. PushChatFaceUnit fills it and GetChatFaceUnit drains it.
    /// </summary>
    public Queue<ChatFaceUnit> chatFaceQueue = new Queue<ChatFaceUnit>();

    /// <summary>
    /// Recently sent messages with colour removed, used to count repeats.
    /// </summary>
    List<string> caches = new List<string>();

    public ChatFaceUnit GetChatFaceUnit(Transform trans)
    {
        // A pooled unit is reactivated, moved under trans and given a zero local position and unit
        // scale. A new instance is created from the chatFaceUnit prefab only when the pool is
        // empty.
        if (chatFaceQueue.Count > 0)
        {
            ChatFaceUnit face_unit = chatFaceQueue.Dequeue();
            face_unit.Go.SetActive(true);
            face_unit.Trans.parent = trans;
            face_unit.Trans.localPosition = Vector3.zero;
            face_unit.Trans.localScale = Vector3.one;

            return face_unit;
        }


        GameObject unit_obj = UIHandler.Instance.Instantiate(chatFaceUnit.Go, trans);
        ChatFaceUnit nFaceUnit = unit_obj.GetComponent<ChatFaceUnit>();
        nFaceUnit.Go.SetActive(true);
        return nFaceUnit;
    }

    public void OnFace()
    {
        UIHandler.Instance.ShowPage("ChatFacePage");
    }

    public void PushChatFaceUnit(ChatFaceUnit unit)
    {
        unit.Go.SetActive(false);
        chatFaceQueue.Enqueue(unit);
    }

    void Awake()
    {
        if (mini_model)
        {
            Utility.Instance.InitUIInput(inputBtn, Localization.Get(4592), limit);
        }
        else
        {
            Utility.Instance.InitUIInput(inputBtn, Localization.Get(4079), limit);
        }

        // When scrolling stops, RefreshView runs, but it rebuilds only if the helper reports it is
        // at the last item.
        scrollHelper.onStopped = RefreshView;
    }

    public void OnEnable()
    {
        ChatMsgData.Instance.ActiveChatUnt = this;
        scrollHelper.Data.Clear();
    }

    void OnDisable()
    {
        ChatMsgData.Instance.ActiveChatUnt = null;
        // Disabling stops the cooldown countdown and calls ScaleUpBgm.
        Single<TimerMgr>.Instance.Remove("NextChatWait");
        SoundMgr.GetSingle().ScaleUpBgm();
    }

    public void OnConfirm()
    {

        if (ChatMsgData.Instance.ActiveChatUnt.curChat == CHANNEL.WORLD)
        {
            // The level gate applies only to WORLD. It uses GameInfo.Instance.LimitChatlv, not the
            // ChatLimitLv config that ChatPage reads.
            int chatlimitlv = GameInfo.Instance.LimitChatlv;
            //聊天权限
            if (GameInfo.UserInfo.Level < chatlimitlv)
            {
                UIHandler.Instance.ShowPopView(Localization.Get("openchat", chatlimitlv), -1f);
                return;
            }
        }

        if (string.IsNullOrEmpty(inputBtn.value))
        {
            UIHandler.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, 4079);
            return;
        }

        string msg = Utility.FilterMask(inputBtn.value, limit, Localization.Get(4079), false);
        // When FilterMask returns an empty result, the message is dropped without any notice.
        if (string.IsNullOrEmpty(msg))
            return;

        //private work
        if (ChatMsgData.Instance.ActiveChatUnt.curChat == CHANNEL.PRIVATE)
        {
            // A private message is refused only when the friend is known and marked offline. A uid
            // that is not in RoleDtailInfoDic passes this check.
            if (FriendData.Instance.RoleDtailInfoDic.ContainsKey(ChatMsgData.Instance.ActiveChatUnt.CHANNEL_UID))
            {
                if (!FriendData.Instance.RoleDtailInfoDic.GetElement(ChatMsgData.Instance.ActiveChatUnt.CHANNEL_UID).isOnLine)
                {
                    UIHandler.Instance.ShowPopView(4978);
                    return;
                }
            }
        }

        SendMsg(msg);
    }

    void SendMsg(string msg)
    {
        // A freeze is stored in PlayerPrefs under "FreezeChat" as a timestamp string. While
        // ServerTime.Tickets is below it, every send is refused with a local notice. Once that
        // time has passed, the key is deleted and saved.
        if (PlayerPrefs.HasKey("FreezeChat"))
        {
            long ticket = long.Parse(PlayerPrefs.GetString("FreezeChat"));
            if (ServerTime.Tickets < ticket)
            {
                ChatMsgData.Instance.PushMsg(Localization.Get("chatFreeze"), CHANNEL.WORLD);
                return;
            }
            else
            {
                PlayerPrefs.DeleteKey("FreezeChat");
                PlayerPrefs.Save();
            }
        }

        // The field is set to the filtered text, so a message rejected below stays in the input in
        // its filtered form.
        inputBtn.value = msg;
        Debug.Log("msg:" + msg);

        // Colour markup is stripped before the repeat comparison and before sending, so the same
        // text in different colours counts as a repeat.
        msg = msg.RemoveColor();

        //重复消息判定
        if (caches.Count > 15)
        {
            caches.RemoveAt(0);
        }

        caches.Add(msg);

        // The count includes the message just added, so a first-time message counts as 1.
        int repeatCount = 0;
        for (int i = 0; i < caches.Count; i++)
        {
            if (caches[i] == msg)
                repeatCount ++;
        }

        int warningFlag = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("repeatCountWar").val);
        int freezeRepeat = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("repeatCountFreeze").val);
        int freezeTime = int.Parse(StaticDatar.GetSingle().m_base_dic.GetElement("FreezeTime").val);

        // The warning fires only at the exact count, and that message is not sent. For example,
        // with repeatCountWar at 3, the third identical message is held back, and the fourth goes
        // on to the freeze test.
        if (repeatCount == warningFlag)
        {
            ChatMsgData.Instance.PushMsg(Localization.Get("chatWarring"), CHANNEL.WORLD);
            return;
        }

        // The freeze starts when the count is strictly greater than repeatCountFreeze. With a
        // setting of 5, the sixth identical message within the cache triggers it. The end time is
        // now plus FreezeTime seconds.
        if (repeatCount > freezeRepeat)
        {
            long ticket = ServerTime.Instance.ConvertToTimestamp(ServerTime.Now.AddSeconds(freezeTime));
            PlayerPrefs.SetString("FreezeChat", ticket.ToString());
            PlayerPrefs.Save();
            ChatMsgData.Instance.PushMsg(Localization.Get("chatFreeze"), CHANNEL.WORLD);
            return;
        }

        //聊天
        ChatMsgData.Instance.Send(msg, string.Empty, MSG_TYPE.TEXT);
        inputBtn.value = string.Empty;
        // During a fight, the text is also sent as a DmSpeak sync frame with the player's own core
        // id and with every '|' removed.
        if (FightState.Instance.InFight)
        {
            DmSpeak speakFrame = new DmSpeak(God.GetSingle().GetEngine().Clienter.GetSelf().GetCore().GetID(), msg.Replace("|", string.Empty));
            OnlineMgr.GetSingle().SendSyncInfo(speakFrame.GetMsg(), speakFrame);
        }
        // The list is cleared here and refilled by the next RefreshView.
        scrollHelper.Data.Clear();
    }

    public void LoopCheckWait()
    {
        Single<TimerMgr>.Instance.GlobalLoop("NextChatWait", 1f, () =>
            {
                RefreshWaitTime();
            });
    }

    void RefreshWaitTime()
    {
        // The timestamp is divided by 1000 so it can be compared with nextSeconds.
        long now = ServerTime.Instance.ConvertToTimestamp(ServerTime.Now) / 1000;
        if (now > ChatMsgData.Instance.nextSeconds)
        {
            // Once the deadline has passed, the label is restored, the loop stops, and the confirm
            // and voice colliders accept input again.
            btnLabel.text = Localization.Get(4585);

            Single<TimerMgr>.Instance.Remove("NextChatWait");
            this.confirmBtnBoxcollider.enabled = this.voiceBtnBoxcollider.enabled = true;
        }
        else
        {
            // A deadline further away than GetWaitTime is pulled back to now plus the wait. For
            // example, with a wait of 10, now at 100 and nextSeconds at 130, the remaining 30
            // exceeds 10, so nextSeconds becomes about 110.
            if (ChatMsgData.Instance.nextSeconds - now > ChatMsgData.Instance.GetWaitTime)
            {
                ChatMsgData.Instance.nextSeconds = (ServerTime.Tickets / 1000) + ChatMsgData.Instance.GetWaitTime;
            }

            int second = (int)(ChatMsgData.Instance.nextSeconds - now);
            // The remaining time is shown in yellow, for example "7s". Both buttons stay
            // unclickable until it runs out.
            btnLabel.text = Utility.YellowColor(second + "s");

            confirmBtnBoxcollider.enabled = this.voiceBtnBoxcollider.enabled = false;

            // The loop is started only when no timer with that name exists, so repeated refreshes
            // do not add more loops.
            if (!Single<TimerMgr>.Instance.Has("NextChatWait"))
            {
                LoopCheckWait();
            }
        }
    }

    public void AddFace(int id)
    {
        string faceId = Utility.FormatIndex2(id);
        // A face is added as "@" followed by FormatIndex2 of the id, appended to whatever text is
        // already in the field.
        inputBtn.value = inputBtn.value + "@" + faceId;
    }

    public void Close()
    {
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    public void Init(CHANNEL channel)
    {
        // Init sets the channel, activates the panel if it is inactive, takes over as the active
        // unit, then rebuilds the list.
        CurChat = channel;
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        ChatMsgData.Instance.ActiveChatUnt = this;
        scrollHelper.Data.Clear();

        RefreshView();
    }

    public override void RefreshView()
    {
        // When the user has scrolled away from the last item, the current list is left untouched.
        if (!scrollHelper.isLastOne)
            return;

        List<ChatInfo> chatInfo = ChatMsgData.Instance.GetChats();

        //clear active data
        scrollHelper.Data.Clear();

        if (chatInfo != null)
        {
            foreach (var item in chatInfo)
            {
                // Messages are matched to the channel by comparing the enum's integer value with
                // cid.
                if ((int)curChat != item.cid)
                    continue;

                // A private message is kept whether the counterpart sent it or received it.
                if (curChat == CHANNEL.PRIVATE)
                {
                    if (item.tar != CHANNEL_UID && item.uid != CHANNEL_UID)
                        continue;
                }

                scrollHelper.Data.Add(item);
            }
        }

        // The cooldown display is refreshed on every rebuild, and then the list is positioned at
        // its last item.
        RefreshWaitTime();
        scrollHelper.Init(ScrollViewHelper.ScrollType.SetLast);
    }
}
