/*
 * Queues incoming broadcast messages and scrolls them one at a time, right to left, across a
 * clipped label while the player is in game and not fighting. A NEW_BROADCAST event starts a
 * five-second global wait. After it, the message is pushed onto the stack and the control is shown
 * if it is hidden. RefreshView and Update pull messages through CheckNext, which positions the
 * label and works out how far it must travel. Any exit goes through Close, which empties the
 * stack, so messages still pending are dropped rather than kept for the next showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NetworkFrame;
using GameCore;
using UnityEngine;


public class BroadCastControl : View
{
    public UILabel MsgBoard;
    /// <summary>
    /// A stack, so the most recently queued message is shown first.
    /// </summary>
    public Stack<ChatInfo> chats = new Stack<ChatInfo>();
    private int index;
    public GameObject _go;
    public UIPanel panel;
    private int width;
    private int start;
    private int fontSize;
    private string info;
    private int end;

    private Transform mLabelTransform;

    private bool init = false;

    private float pixel;

    private float t = 0;

    public override bool isGlobal
    {
        get
        {
            return true;
        }
    }

    #region EventResponse
    public void Awake()
    {
        Single<EventManager>.Instance.AddListener<ChatInfo>("NEW_BROADCAST", show);
    }

    void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<ChatInfo>("NEW_BROADCAST", show);
        Single<TimerMgr>.Instance.Remove("DelayBroadCast");
    }

    void show(ChatInfo chat)
    {
        Single<TimerMgr>.Instance.GlobalWait("DelayBroadCast", 5, delegate()
        {
            chats.Push(chat);
            if (GameInfo.InGame && !Single<FightState>.Instance.InFight && !Go.activeSelf)
                Single<UIHandler>.Instance.ShowControl("BroadCastControl", 990);
        });
    }

    void OnEnable()
    {
        // Measurements are taken only on the first enable and then cached; MsgBoard.text is
        // blanked once so no stale text shows before CheckNext runs.
        if (!init)
        {
            width = (int)panel.GetViewSize().x;
            start = width/2;
            fontSize = MsgBoard.fontSize;
            mLabelTransform = MsgBoard.transform;
            init = true;
            // Scale factor from configured view width to real screen width. Update multiplies it
            // into the scroll step, so the label moves 100 view units per second times this ratio.
            pixel = Screen.width/Config.ViewSize.x;
            MsgBoard.text = string.Empty;
        }
    }

    public override void RefreshView()
    {
        // With nothing queued the control hides itself at once; otherwise CheckNext has already
        // loaded the first message.
        if (!CheckNext())
        {
            Close();
            return;
        }

    }

    void Update()
    {
        if (GameInfo.InGame && !Single<FightState>.Instance.InFight)
        {
            t += Time.deltaTime;
            // t is reset only in Close, so the 30-second limit counts across every message shown
            // in one opening. It is checked only once the current message has scrolled past end.
            if (mLabelTransform.localPosition.x > end)
            {
                mLabelTransform.localPosition += Vector3.left*Time.deltaTime*100*pixel;
            }
            else if (t > 30 || !CheckNext())
            {
                Close();
            }
        }
        else
        {
            // Leaving the game or entering a fight hides the banner and discards everything still
            // queued.
            Close();
        }
    }
    #endregion
        

    #region private
    bool CheckNext()
    {
        if (chats.Count > 0)
        {
            // The label is reset to start before the new text is loaded, so every message enters
            // from the same point.
            mLabelTransform.localPosition = Vector3.right*start;
            var chat = chats.Pop();
            // For type 2, msg is a key into the broadcast table, and that entry's des is formatted
            // with chat.args. Unknown keys and other types show msg as plain text.
            if (chat.type == 2)
            {
                if (StaticDatar.GetSingle().m_BroadCast_dic.ContainsKey(chat.msg))
                {
                    info = Single<GameInfo>.Instance.FormatMsgInfo(StaticDatar.GetSingle().m_BroadCast_dic.GetElement(chat.msg).des, chat.args);
                }
                else
                {
                    info = chat.msg;
                }
            }
            else
            {
                info = chat.msg;
            }
            MsgBoard.text = info;
            // The label is treated as fontSize units per visible character, with colour tags
            // stripped first. Example: width 600 gives start 300; with fontSize 20 and 10
            // characters, end = 300 - 200 - 600 = -500.
            end = start - fontSize*info.RemoveColor().Length - width;
            return true;
        }
        return false;
    }

    void Close()
    {
        t = 0;
        chats.Clear();
        Single<UIHandler>.Instance.HideControl("BroadCastControl");
    }
    #endregion
}
