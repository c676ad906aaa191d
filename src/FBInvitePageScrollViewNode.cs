/*
 * Shows one FB invite reward row: the reward item, a description with the required count, a
 * progress bar, and a status chosen from the progress and the received flag. A click hands the
 * row's data to the parent FBInvitePage.
 */
using UnityEngine;
using GameCore;

public class FBInvitePageScrllViewNodeData  {

    public JDinviteRewardFb staticRow;

    public int completeCount;
    public bool received;
}

public class FBInvitePageScrollViewNode : Node {

    public UILabel label_RewordName;

    public UILabel label_description;

    public UIProgressBar progressBar;

    public UnitCreator itemUnitCreator;

    private FBInvitePageScrllViewNodeData data;

    public override void SetInfo(object _data)
    {
        data = _data as FBInvitePageScrllViewNodeData;
        // Only the first item unfolded from the row's reward is shown.
        ItemModel itemModel = BasicHelper.UnfoldItemModelList(data.staticRow.item, true)[0];
        int count = data.staticRow.fnum;
        ItemView view = itemUnitCreator.UnitGameObject.GetComponent<ItemView>();
        view.Initialize(itemModel);
        view.SetDepth(10);
        label_RewordName.text = itemModel.Name;
        label_description.text = string.Format( Localization.Get("FBINVITE_STR_1"), count);
        // Progress is the completed share, so 3 of 5 gives 0.6. A received row is RECEIVED
        // whatever its count; otherwise, reaching fnum gives CAN_RECEIVE.
        progressBar.value = (float)data.completeCount / (float)data.staticRow.fnum;
        string state = string.Empty;
        if (data.received)
        {
            state = "RECEIVED";
        }
        else if (data.completeCount >= data.staticRow.fnum)
        {
            state = "CAN_RECEIVE";
        }
        else
        {
            state = "IN_PROCESS";
        }
        GetComponent<StatusHolder>().Status = state;
    }

    public void OnClicked()
    {
        var page = GetComponentInParent<FBInvitePage>();
        page.OnListItemClicked(data);
    }

}
