/*
 * Detail panel for one talent that shows its description and gold cost and lets the player
 * activate it. SetInfo shows the panel, stores the talent and position, and decides whether the
 * activate button is live; Refresh fills the labels from the talent table and the base config. A
 * click checks gold and sends a request. The reply updates the user's talents, rebuilds and hides
 * the panel, syncs user data and raises the update events.
 */
using UnityEngine;

public class TalentDetails : MonoBehaviour
{
    [UIComponent("DescLabel")]
    private UILabel mDescLabel;
    [UIComponent("TalentNode")]
    private TalentNode mTalentNode;
    [UIComponent("ActiveButton")]
    private BtnView mActiveButton;
    [UIComponent("CostLabel")]
    private UILabel mCostLabel;
	[UIComponent("MaskSprite", UIComponentAttribute.E_KeyType.Hierarchy)]
	public GameObject MaskObj;
    [UIComponent("Cost")]
    private GameObject mCostObj;

    private int mTalentId;
    private int mTalentPos;
    private int mCurTalentId;
    private int mCost;
    private BtnModel mActiveBtnModel = new BtnModel();
    private TalentNodeModel mTalentNodeModel = new TalentNodeModel();

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);

        mActiveBtnModel.LabelMsg = Localization.Get("TalentActive");
        mActiveBtnModel.EventHandler = new EventDelegate(OnActiveTalent);
        mActiveButton.Initialize(mActiveBtnModel);
    }
    
    public void SetInfo(int talentId, int pos)
    {
        gameObject.SetActive(true); 

        mTalentId = talentId;
        mTalentPos = pos;
        mTalentNodeModel.Initialize(mTalentId, mTalentPos);
        // Forced to unlocked so the icon in this panel never draws as locked, even when the
        // position is.
        mTalentNodeModel.IsLocked = false;
        mCurTalentId = GameCore.GameInfo.UserInfo.talent.Count > mTalentPos ? GameCore.GameInfo.UserInfo.talent[mTalentPos] : 0;
        // Activation is allowed only when the position is unlocked and this talent is not already
        // the chosen one.
        mActiveBtnModel.IsActived = !(TalentHelper.IsTalentLocked(GameCore.GameInfo.UserInfo, mTalentPos) || mCurTalentId == mTalentId);
        mActiveButton.Initialize(mActiveBtnModel);
        Refresh();
    }

    public void Refresh()
    {
        JDNTalent info = TalentHelper.Table.GetElement(mTalentId);
        mTalentNode.Initialize(mTalentNodeModel);
        // The cost is parsed from the "TalentSub" base entry on every refresh; a value that is not
        // a number throws here.
        mCost = int.Parse(StaticDatar.GetSingle().m_base_dic["TalentSub"].val);
        mDescLabel.text = info != null ? info.des : string.Empty;
        // Orange when the player has enough gold, red otherwise, without showing a dialog.
        string label = GameCore.GameInfo.CheckResourceWithoutDialog(CostResourceType.Gold, mCost) ? "[F6BC00]" : "[FF0000]";
        mCostLabel.text = label + mCost.ToString();
        // The cost is hidden whenever activation is not possible.
        mCostObj.SetActive(mActiveBtnModel.IsActived);
    }

    private void OnActiveTalent()
    {
        // No request is sent when gold is short.
        if (GameCore.GameInfo.CheckResource(CostResourceType.Gold, mCost))
        {
            NetworkFrame.NetworkArgument param = new NetworkFrame.NetworkArgument();
            param.AddParam("$id", GameCore.GameInfo.Cookie);
            param.AddParam("id", mTalentId.ToString());
            param.AddParam("pos", mTalentPos.ToString());
            NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_ACTIVE_TALENT, param, OnSyncTalent);
        }
    }

    private void OnSyncTalent(uint id, object msg)
    {
        NetworkFrame.TalentMsg dRsp = msg as NetworkFrame.TalentMsg;
        // The local change is applied first and then replaced by the talent list the server
        // returns.
        TalentHelper.ApplyTalent(GameCore.GameInfo.UserInfo, mTalentId, mTalentPos, true);
        GameCore.GameInfo.UserInfo.talent = dRsp.data;
        // SetInfo reactivates the panel to recompute the button and cost, and the next line hides
        // it again.
        SetInfo(mTalentId, mTalentPos);
        gameObject.SetActive(false);
        GameCore.GameInfo.SyncUserDataAndGetResult(dRsp.cache);

        Single<GameCore.EventManager>.Instance.SendEvent("TalentUpdate");
        Single<GameCore.EventManager>.Instance.SendEvent<int>("TalentActive", mTalentId);
        SoundMgr.GetSingle().play_se("ui_skilltab", false);
        Single<GameCore.EventManager>.Instance.SendEvent("TabMenuRefresh");
        FightValueChangeControl.ShowFightValueChange();
    }
}
