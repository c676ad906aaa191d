/*
 * The union entry of a role in no union: the unions to join (/club/Main/list, or those found by name
 * with /club/Main/search), an application to one (/club/Apply/applyCreate, sent on a UnionJoinNode's
 * JoinUnion event) and a union of its own (/club/Main/create), which opens the union's main page.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;

/// <summary>
/// Each refresh shows the cost of founding a union and asks for the union list; a search reuses the
/// same ShowList handler. Founding syncs the user data from the reply's cache and then joins. An
/// application joins at once when the reply holds a union; otherwise it is only recorded and the
/// list is redrawn. The JoinUnion listener is attached only while the page is enabled.
/// </summary>
public class UnionCreatePage : View
{
    public UIInput nameInput;
    public UIInput searchInput;
    public UILabel costLabel;
    public ScrollViewHelper scrollHelper;

    public override bool FullScreen => false;

    void OnEnable()
    {
        Single<EventManager>.Instance.AddListener<UnionRowInfo>("JoinUnion", OnJoin);
    }

    void OnDisable()
    {
        Single<EventManager>.Instance.RemoveListener<UnionRowInfo>("JoinUnion", OnJoin);
    }

    public override void RefreshView()
    {
        costLabel.text = Single<UnionInfo>.Instance.NewClubSubNum.ToString();
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MAIN_LIST, arg, ShowList);
    }

    public void OnSearch()
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("name", searchInput.value);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MAIN_SEARCH, arg, ShowList);
    }

    private void ShowList(uint id, object msg)
    {
        scrollHelper.Data.Clear();
        // A UnionListMsg reply gives its data; any other reply is read as a UnionInfoMsg, so both
        // the list and the search request can share this handler.
        var rows = msg is UnionListMsg found ? found.data : (msg as UnionInfoMsg).data;
        foreach (UnionRowInfo row in rows)
        {
            scrollHelper.Data.Add(row);
        }
        scrollHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
    }

    public void OnCreate()
    {
        string n = nameInput.value;
        // When Utility.Filter returns true, the creation stops before any request is sent. It is
        // passed the union name length limit and the NameError text.
        if (Utility.Filter(n, Single<UnionInfo>.Instance.NamLength, Localization.Get("NameError")))
            return;
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("name", n);
        // A new union is always created with icon 1.
        arg.AddParam("icon", 1);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MAIN_CREATE, arg, (uint id, object msg) =>
        {
            GameInfo.SyncUserDataAndGetResult((msg as UnionCreateMsg).cache);
            Joined((msg as UnionCreateMsg).data);
        });
    }

    private void OnJoin(UnionRowInfo info)
    {
        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("id", info._id);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_APPLYCREATE, arg, (uint id, object msg) =>
        {
            UnionData club = (msg as ApplyCreateMsg).data;
            // A reply holding a union with an id above 0 means the role joined at once. Otherwise
            // the union's id goes into applyList and the list is redrawn at its current offset.
            if (club != null && club.id > 0)
            {
                Joined(club);
                return;
            }
            Single<UnionInfo>.Instance.applyList.Add(info._id);
            scrollHelper.Init(ScrollViewHelper.ScrollType.KeepCurrentOffset);
        });
    }

    /// <summary>
    /// Both founding and an accepted application end here: the union becomes the user's club before
    /// UnionMainPage is shown.
    /// </summary>
    private void Joined(UnionData club)
    {
        GameInfo.UserInfo.club = club;
        Single<UIHandler>.Instance.ShowDirectionalPage("UnionMainPage", null);
    }

    public void OnClose()
    {
        // Closing goes to MainPage rather than back to the previous page.
        Single<UIHandler>.Instance.ShowPage("MainPage");
    }
}
