/*
 * The union's applications: the players asking to join (/club/Apply/applyList), each approved or
 * refused by its UnionApprovalNode, whose APPLYEVENT (true when one joined) reloads the list, and all
 * of them cleared at once (/club/Apply/applyClear).
 */
using GameCore;
using NetworkFrame;

public class UnionApprovalPage : View
{
    public ScrollViewHelper scrollHelper;

    public override bool FullScreen => false;

    void OnEnable()
    {
        Single<EventManager>.Instance.AddListener<bool>("APPLYEVENT", OnApplyEvent);
    }

    void OnDisable()
    {
        Single<EventManager>.Instance.RemoveListener<bool>("APPLYEVENT", OnApplyEvent);
    }

    public override void RefreshView()
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYLIST, arg, ShowList);
    }

    private void ShowList(uint id, object msg)
    {
        scrollHelper.Data.Clear();
        foreach (UnionMemApplyData apply in (msg as UnionMemApplyMsg).data)
        {
            scrollHelper.Data.Add(apply);
        }
        scrollHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
    }

    private void OnApplyEvent(bool joined)
    {
        if (joined)
        {
            Single<UnionInfo>.Instance.memCount++;
        }
        RefreshView();
    }

    public void OnClear()
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYCLEAR, arg, (uint id, object msg) => RefreshView());
    }

    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }
}
