/*
 * Renders one ChatInfo as a single label line in the compact chat list, formatted by message type.
 * MEDIA shows the sender and a fixed localized text. ARGS fills a broadcast template with args.
 * SYS adds a localized prefix. Any other type shows the sender and the text. The player's own
 * messages have their body in blue.
 */
using UnityEngine;
using GameCore;
using CodeStage.AntiCheat.ObscuredTypes;

public class MiniChatNode : Node
{

    #region implemented abstract members of Node

    public UILabel chatMsg;
    public UIWidget widget;
    public override void SetInfo(object info)
    {
        NetworkFrame.ChatInfo data = info as NetworkFrame.ChatInfo;
        if (data.type == (int)MSG_TYPE.MEDIA)
        {
            // The uid is cast to ObscuredString before being compared with GameInfo.UID.
            if ((ObscuredString)data.uid == GameInfo.UID)
            {
                chatMsg.text = Utility.YellowColor(data.name + ":") + GameCore.Utility.BlueColor(Localization.Get(4827));
            }
            else
            {
                chatMsg.text = Utility.YellowColor(data.name + ":") + Localization.Get(4827);
            }
            chatMsg.color = Color.white;
        }
        else if (data.type == (int)MSG_TYPE.ARGS)
        {
            // For ARGS, msg is a key into the broadcast table; its des template is filled with
            // args and drawn in grey.
            string s = GameCore.Utility.GreyColor(GameInfo.Instance.FormatMsg(StaticDatar.GetSingle().m_BroadCast_dic.GetElement(data.msg).des, data.args));
            chatMsg.text = s;
            chatMsg.color = ChatUnit.msgColor;
        }
        else
        {
            var s = data.msg;
            if (data.type == (int)MSG_TYPE.SYS)
            {
                chatMsg.text = Utility.YellowColor(StaticDataMgr.GetStr(4837) + s);
                chatMsg.color = Color.white;
            }
            else
            {
                chatMsg.color = Color.white;
                if ((ObscuredString)data.uid == GameInfo.UID)
                {
                    chatMsg.text = Utility.YellowColor(data.name + ":") + GameCore.Utility.BlueColor(s);
                }
                else
                {
                    chatMsg.text = Utility.YellowColor(data.name + ":") + s;
                }
                chatMsg.color = Color.white;
            }
        }

        // The background widget takes the label's height and sits 4 units above the label's local
        // position.
        widget.height = chatMsg.height;
        widget.transform.localPosition = chatMsg.transform.localPosition + Vector3.up * 4;
    }
    #endregion


}
