/*
 * One row of the private-chat friend list. It shows the player's info and online state and
 * highlights the row matching the active ChatUnit's uid. Clicking a row broadcasts SwitchChatUID
 * with this row's uid, which PrivateChatPage handles.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;

public class FriendChatNode : Node
{
    /// <summary>
    /// 玩家头像和信息信息
    /// </summary>
    public PlayerInfoUnit playeIinfo;

    /// <summary>
    /// 玩家是否在线的状态 在线和离线
    /// </summary>
    public UILabel OnLineLabel;

    public UISprite BG;

    string uid;

    public GameObject tagUnit;

    /// <summary>
    /// 显示聊天界面的数据的消息
    /// </summary>
    /// <param name="obj">NetworkFrame.FrinedRowData</param>
    public override void SetInfo(object obj)
    {
        FrinedRowData info = obj as FrinedRowData;
        playeIinfo.SetInfo(info);
        if (info.isOnLine)
        {
            OnLineLabel.text = GameCore.Utility.GreenColor(Localization.Get(4957));
        }
        else
        {
            OnLineLabel.text = GameCore.Utility.GreyColor(Localization.Get(4958));
        }

        // The selected row removes its uid from FriendData.tags, so its marker stays hidden. Other
        // rows show the marker only when their uid is still tagged.
        if (info._id == ChatMsgData.Instance.ActiveChatUnt.CHANNEL_UID)
        {
            FriendData.Instance.tags.Remove(ChatMsgData.Instance.ActiveChatUnt.CHANNEL_UID);
            BG.color = GameCore.Utility.ListSelectColor;
            tagUnit.SetActive(false);
        }
        else
        {
            BG.color = GameCore.Utility.ListInvalidSelectColor;
            if (FriendData.Instance.tags.Contains(info._id))
            {
                tagUnit.SetActive(true);
            }
            else
            {
                tagUnit.SetActive(false);
            }
        }

        uid = info._id;
    }

    public void OnSelelctClick()
    {
        // Setting pop makes PrivateChatPage's list refresh keep the current scroll offset instead
        // of jumping to the first row.
        UIHandler.Instance.GetPageInfo("PrivateChatPage").pop = true;
        EventManager.Instance.SendEvent<string>("SwitchChatUID", uid);

    }
}
