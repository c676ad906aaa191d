/*
 * Shows the news announcements in a selectable list with a detail pane. RefreshView sends a news
 * request with the session cookie. OnMsgNews stores the reply on GameInfo, fills the scroll
 * helper's data and opens entry 0. RefreshUI marks an entry as selected, redraws the list and then
 * lays out the detail pane through Refresh. This runs either at once or after the banner texture
 * has loaded. When a node is tapped, it finds the open AnnouncePage through UIHandler and calls
 * RefreshUI with its own index.
 */
using GameCore;
using NetworkFrame;
using ResourceLoad;
using UnityEngine;

public class AnnounceNode : Node
{
    public UILabel Title;
    public UISprite light;

    public override void SetInfo(object info)
    {
        // The as-cast gives null for any other type, and the next line would then throw, so info
        // must be an AnnounceInfo.
        AnnounceInfo data = info as AnnounceInfo;

        Title.text = data.name;

        // Selected comes from the base Node, so only the entry at the helper's SelectIndex lights
        // up when the list is redrawn.
        light.enabled = Selected;
    }

    /// <summary>
    /// The open page is found by the name "AnnouncePage" and its view is cast to AnnouncePage, so
    /// the page must be registered under that name.
    /// </summary>
    public void OnBtnSelect()
    {
        ((AnnouncePage)((Single<UIHandler>.Instance.GetPageInfo("AnnouncePage")).view)).RefreshUI(NodeIndex);
    }
}

public class AnnouncePage : View
{
    public UILabel content;
    public UITexture texture;
    public UILabel title;
    public ScrollViewHelper viewHelper;
    public GameObject JumpBtn;
    public UITable table;
    public UIScrollBar bar;

    public AnnounceInfo curAnnounceInfo;

    public GameObject Space1;
    public GameObject Space2;

    public override bool FullScreen
    {
        get { return false; }
    }

    public override bool UISound
    {
        get { return false; }
    }

    public override void RefreshView()
    {
        NetworkArgument param = new NetworkArgument();
        // The cookie is sent under the "$id" key, and the reply comes back to OnMsgNews.
        param.AddParam("$id", GameInfo.Cookie);

        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_NEWS, param, OnMsgNews);
    }

    private void OnMsgNews(uint id, object msg)
    {
        AnnounceData data = msg as AnnounceData;
        // The reply is stored before the check, so a null or wrongly typed reply replaces any
        // earlier announce data with null.
        Single<GameInfo>.Instance.announce = data;

        // A missing reply or a missing data list closes the page. An empty list goes on, and
        // RefreshUI then stops after redrawing the list.
        if (Single<GameInfo>.Instance.announce == null || Single<GameInfo>.Instance.announce.data == null)
        {
            OnClose();
            return;
        }

        // The helper's data is rebuilt from scratch, so calling RefreshView again does not
        // duplicate entries.
        viewHelper.Data.Clear();
        foreach (AnnounceInfo info in Single<GameInfo>.Instance.announce.data)
        {
            viewHelper.Data.Add(info);
        }
        // SelectIndex is set before Init so the first entry is drawn as selected.
        viewHelper.SelectIndex = 0;
        viewHelper.Init(ScrollViewHelper.ScrollType.SetFirst);
        RefreshUI(0);
    }

    public void RefreshUI(int index)
    {
        viewHelper.SelectIndex = index;
        viewHelper.RefreshView();

        // Only the data list is checked here. The index is used directly, so it must lie in the
        // range 0 to Count minus 1.
        if (Single<GameInfo>.Instance.announce.data == null || Single<GameInfo>.Instance.announce.data.Count == 0)
        {
            return;
        }

        curAnnounceInfo = Single<GameInfo>.Instance.announce.data[index];

        if (!string.IsNullOrEmpty(curAnnounceInfo.banner))
        {
            // The banner loads asynchronously and Refresh runs in the callback, so the text and
            // table are laid out only after the texture arrives. The width is forced to 460 after
            // the pixel-perfect resize.
            Single<TextureHandler>.Instance.LoadAnnounceBannerByName(curAnnounceInfo.banner, delegate(Texture2D tex)
                {
                    texture.mainTexture = tex;
                    texture.MakePixelPerfect();
                    texture.width = 460;
                    texture.gameObject.SetActive(true);
                    Refresh();
                });

            // Space1 is shown right away, before the texture arrives.
            Space1.SetActive(true);
        }
        else
        {
            texture.gameObject.SetActive(false);
            Space1.SetActive(false);
            Refresh();
        }
    }

    private void Refresh()
    {
        // ResizeCollider follows the text assignment so that the collider matches the new text
        // size.
        if (!string.IsNullOrEmpty(curAnnounceInfo.msg))
        {
            content.text = curAnnounceInfo.msg;
            content.gameObject.SetActive(true);
            content.ResizeCollider();
        }
        else
        {
            content.gameObject.SetActive(false);
        }

        // Space2 is shown and hidden together with the jump button.
        if (!string.IsNullOrEmpty(curAnnounceInfo.jumpTarget))
        {
            JumpBtn.SetActive(true);
            Space2.SetActive(true);
        }
        else
        {
            JumpBtn.SetActive(false);
            Space2.SetActive(false);
        }

        // Repositioning follows all the show and hide steps above, so the table lays out the
        // children as they are now.
        table.Reposition();

        // The scroll bar reset is queued through TimerMgr with a zero delay instead of being set
        // here, so it runs after this call and the reposition.
        Single<TimerMgr>.Instance.Wait(0, delegate()
            {
                bar.value = 0f;
            });
    }

    public void OnClose()
    {
        // The current quality setting is applied again before returning to the previous page.
        Config.InitQuality(Config.Quality);
        Single<UIHandler>.Instance.ShowLastPage();
    }

    public void JumpTo()
    {
        // jumpTarget is used as a page name. The button is shown only when jumpTarget is
        // non-empty.
        Single<UIHandler>.Instance.ShowPage(curAnnounceInfo.jumpTarget);
    }
}
