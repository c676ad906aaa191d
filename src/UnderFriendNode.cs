using GameCore;
using UnityEngine;

/// <summary>
/// One seat of the room page's team room: the player who sits in it, or an empty seat. The room's
/// leader puts another player out of the room with the seat's out button.
/// </summary>
public class UnderFriendNode : UIPoolListNode
{
    public UILabel mNameLabel;
    public UILabel mLvLabel;
    public UIButton mOutButton;

    public UnderFriendInfo Data
    {
        get { return m_data as UnderFriendInfo; }
    }

    public override void Refresh()
    {
        base.Refresh();
        mNameLabel.text = Data == null ? string.Empty : Data.Player.name;
        mLvLabel.text = Data == null ? string.Empty : Data.Player.lv.ToString();
        bool canOut = Data != null && (bool)Single<FightState>.Instance.IsRoomMaster && Data.UID != Single<SelectServerState>.Instance.CurUID;
        mOutButton.gameObject.SetActive(canOut);
        if (canOut)
        {
            EventDelegate ed = new EventDelegate(Data.Page, "OutB");
            ed.parameters[0] = new EventDelegate.Parameter(Data.UID);
            EventDelegate.Set(mOutButton.onClick, ed);
        }
    }
}
