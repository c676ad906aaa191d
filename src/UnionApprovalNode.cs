/*
 * One row in the club join-request list. It shows the applicant and sends accept or refuse
 * requests, and the results are reported through the "APPLYEVENT" event.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;
using ResourceLoad;
using System;

public class UnionApprovalNode : Node
{

    public PlayerInfoUnit playerInfoUnit;

    string id;
    public UISprite bg;
    public override void SetInfo(object obj)
    {
        UnionMemApplyData record = obj as UnionMemApplyData;
        // The applicant id is kept for the approve, refuse and detail actions.
        id = record._id;
        // Uses the first skin entry, or 0 when the list is empty.
        playerInfoUnit.SetInfo(record.name, record.zhiye, record.lv, record.vip, -1, record.skin.Count > 0 ? record.skin[0] : 0);

        bg.color = Utility.ListSelectColor;
    }

    public void OnApproval()
    {
        // Approval is blocked on the client once memCount reaches MaxMemberCount.
        if (Single<UnionInfo>.Instance.memCount >= Single<UnionInfo>.Instance.MaxMemberCount)
        {

            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, 4320);
            return;

        }

        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("userid", id);
        arg.AddParam("accept", "1");
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYREMOVE, arg, ApplyResultSuc, ApplyResultFail);
        
    }

    public void OnRefuse()
    {

        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("userid", id);
        arg.AddParam("accept", "0");
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYREMOVE, arg, RefuseResultSuc);

    }

    static StringCallBack aqc;

    public void OnDetail()
    {
        Single<UIHandler>.Instance.ShowPage("CharacterInfoPage&"+id);
    }

    
    public void ApplyResultFail(uint id, object err)
    {
        CommonMsg errorMsg = err as CommonMsg;

        // The false event is sent only after the player closes the server's error dialog.
        Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, errorMsg.msg,
            (string s) => {
                Single<EventManager>.Instance.SendEvent<bool>("APPLYEVENT", false);
                
            });
        
    }

    public void ApplyResultSuc(uint id, object msg)
    {
        // true marks an accepted applicant, and false marks a refusal or a failed accept.
        Single<EventManager>.Instance.SendEvent<bool>("APPLYEVENT", true);
 
    }

    public void RefuseResultSuc(uint id, object msg)
    {
        Single<EventManager>.Instance.SendEvent<bool>("APPLYEVENT",false);
    }
}
