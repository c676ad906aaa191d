/*
 * Edits the club announcement: it sets up the input, shows the length limit, sends the text to the
 * server and, on success, caches it and returns to the previous page.
 */
using UnityEngine;
using GameCore;
using NetworkFrame;
using ResourceLoad;
public class UnionAnnouncePage : View
{
    public UIInput uiInput;

    public UILabel number;

    public void Awake()
    {
        Single<Utility>.Instance.InitBlackUIInput(uiInput,Localization.Get(4238));
    }

    public override void RefreshView()
    {
        number.text = Localization.Get(4486,Single<UnionInfo>.Instance.AnnounceLimit);
    }

    public override bool FullScreen
    {
        get
        {
            return false;
        }
    }
    public void OnConfirm()
    {
        string n = uiInput.value;

        // When Utility.Filter returns true, nothing is sent.
        if (Utility.Filter(n, Single<UnionInfo>.Instance.AnnounceLimit, Localization.Get(4238)))
            return;

        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        arg.AddParam("msg", n);
        arg.AddParam("id", GameInfo.UserInfo.club.id);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_CLUB_MANAGE_NEWS, arg, ChangeSuccess);
    }


    /// <summary>
    /// Copies the input's current text into the cached union news.
    /// </summary>
    private void ChangeSuccess(uint IdleAction, object msg)
    {
        Single<UnionInfo>.Instance.union.news = uiInput.value;

        Single<UIHandler>.Instance.ShowLastPage();
    }

    public void OnClose()
    {
        Single<UIHandler>.Instance.ShowLastPage();
    }

}
