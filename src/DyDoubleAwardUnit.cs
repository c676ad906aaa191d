/*
 * Double-diamond panel. RefreshView shows the user's base diamonds and twice that amount, keeps
 * the charge area visible and hides the claim button. OnReceive sends request 334001 with only the
 * cookie, and refreshes when syncing the reply returns an empty collection. GoChage opens the
 * charge page.
 */
using UnityEngine;
using GameCore;



public class DyDoubleAwardUnit : View
{


    public UILabel chargeValLbl;
    public UILabel returnValLbl;
    public GameObject btn;
    public GameObject chargeRoot;
    public UILabel bottom_tip;

    public void OnReceive()
    {
        NetworkFrame.NetworkArgument _arg = new NetworkFrame.NetworkArgument();
        _arg.AddParam("$id", GameInfo.Cookie);
        NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_CBTAWARD_SUBMIT, _arg, (msgId, msg) =>
        {
            NetworkFrame.NetMsg message = msg as NetworkFrame.NetMsg;
            if (GameInfo.SyncUserDataAndShow(message.cache, true).Count == 0)
                RefreshView();

        });
    }

    void RefreahAward(uint msgId, object msg)
    {
    }

    public void GoChage()
    {
        Single<UIHandler>.Instance.ShowPage("ChargePage");
    }


    public override void RefreshView()
    {
        // current_id must be an integer string, because int.Parse throws otherwise.
        int diamond = int.Parse(Single<DynamicData>.Instance.current_id);
       
        chargeValLbl.text = GameInfo.UserInfo.BaseDiamond.ToString();
        returnValLbl.text = (GameInfo.UserInfo.BaseDiamond * 2).ToString();

        chargeRoot.SetActive(true);
        btn.SetActive(false);
        bottom_tip.text = string.Empty;
       

    }
}
