// Pages, their back stack and dialogs, shown through UIHandler from the views under src/Resources.
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;

public class UiPageTests
{
    /// <summary>
    /// A tap is sent through UICamera.Notify to the object itself as press down, press up, then
    /// click.
    /// </summary>
    static void Click(GameObject go)
    {
        UICamera.Notify(go, "OnPress", true);
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
    }

    [Fact]
    public void AShownPageBindsItsObjectsAndItsCloseButtonGoesBack()
    {
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        FacadePage facade = ui.ShowPage<FacadePage>();
        // The page is found by the name before "&", and the text after it, "3", becomes the page's
        // arg.
        ui.ShowPage("GuidePage&3");

        GameObject guide = ui.GetPage("GuidePage");
        Assert.True(guide.activeInHierarchy);
        Assert.Equal("3", guide.GetComponent<GuidePage>().arg);
        // The page shown first stays active under GuidePage.
        Assert.True(facade.gameObject.activeSelf);
        Assert.Equal("GuidePage", ui.CurrentPageName);

        // The close button goes back one step: FacadePage is current again and GuidePage is
        // hidden.
        Click(guide.transform.Find("CloseButton").gameObject);
        Assert.Equal("FacadePage", ui.CurrentPageName);
        Assert.False(guide.activeSelf);
        Assert.True(ui.GetPageInfo("FacadePage").pop);
        ui.ReleaseImmediately();
    }

    [Fact]
    public void TheBackStackSkipsRemovedPagesAndADirectionalPageLeadsBackToTheMainPage()
    {
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        // Each page shown hides the one before it, so PageA is inactive by the time PageC is up
        // with arg "x".
        ui.ShowPage("PageA");
        ui.ShowPage("PageB");
        ui.ShowPage("PageC&x");
        Assert.Equal("x", ui.GetPageInfo("PageC").view.arg);
        Assert.False(ui.GetPage("PageA").activeSelf);

        // With PageB taken out of the stack, going back from PageC lands on PageA, which shows
        // while PageC hides.
        ui.RemovePageInStack("PageB");
        ui.ShowLastPage();
        Assert.Equal("PageA", ui.CurrentPageName);
        Assert.True(ui.GetPage("PageA").activeSelf);
        Assert.False(ui.GetPage("PageC").activeSelf);

        // a directional page (a fight's way back) keeps only the main page under it, where its back leads
        ui.ShowDirectionalPage("PageB");
        // After the directional page, MainPage is in the stack and PageA no longer is.
        Assert.Equal("PageB", ui.CurrentPageName);
        Assert.True(ui.PageStackContains("MainPage"));
        Assert.False(ui.PageStackContains("PageA"));
        ui.ReleaseImmediately();
    }

    [Fact]
    public void ADialogsButtonsAnswerAndCloseIt()
    {
        // a request another test left waiting may have put up its own dialog
        NetworkHandler.Instance.Clear();
        // Unity's Object.Destroy takes effect at the end of the frame, so a frame is run before
        // FindObjectOfType looks for the new dialog. The same holds for the checks after each
        // click.
        foreach (Dialog left in Object.FindObjectsOfType<Dialog>()) Object.Destroy(left.gameObject);
        EngineHost.RunFrame(0.01f);
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        string answer = null;
        // The callback gets the answer as a string: "cancel" from the cancel button, "confirm"
        // from the center one.
        ui.ShowDialog(DialogStyle.DS_ConfirmCancel, "title", "question", s => answer = s);
        Dialog dialog = Object.FindObjectOfType<Dialog>();
        Assert.Equal("question", dialog.contentLbl.text);
        Click(dialog.transform.Find("Offset/CancelButton").gameObject);
        Assert.Equal("cancel", answer);
        EngineHost.RunFrame(0.01f);
        Assert.Null(Object.FindObjectOfType<Dialog>());

        ui.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, "notice", s => answer = s);
        dialog = Object.FindObjectOfType<Dialog>();
        // DS_ConfirmOnly hides the left button and answers through the center button.
        Assert.False(dialog.leftBtn.gameObject.activeSelf);
        Click(dialog.centerBtn.gameObject);
        Assert.Equal("confirm", answer);
        EngineHost.RunFrame(0.01f);
        // an '&' that does not give a cost's four parts stays plain text
        ui.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, "salt & pepper", s => answer = s);
        // The label shows exactly the message passed.
        Assert.Equal("salt & pepper", Object.FindObjectOfType<Dialog>().contentLbl.text);
        ui.ReleaseImmediately();
    }

    [Fact]
    public void AListPageDrawsItsNodesAndANodesClickSelectsIt()
    {
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        AnnouncePage page = ui.ShowPage<AnnouncePage>();
        NetworkHandler.Instance.Clear();
        var news = new System.Collections.Generic.List<AnnounceInfo>();
        // Twelve entries, n0 to n11 with messages m0 to m11, so a node's title and the page's
        // content can be matched to an index.
        for (int i = 0; i < 12; i++) news.Add(new AnnounceInfo { name = "n" + i, msg = "m" + i });
        // The list is also set as GameInfo's announce data and is set back to null at the end.
        Single<GameInfo>.Instance.announce = new AnnounceData { data = news };
        page.viewHelper.Init(news);

        Node first = page.viewHelper.Nodes[0];
        Assert.Equal("n0", ((AnnounceNode)first).Title.text);
        // Fewer nodes are drawn than there are entries.
        Assert.True(page.viewHelper.Nodes.Count < news.Count);
        // Clicking node 2 puts m2 into the page's content, lights that node and leaves the first
        // unlit.
        Click(page.viewHelper.Nodes[2].gameObject);
        Assert.Equal("m2", page.content.text);
        Assert.True(((AnnounceNode)page.viewHelper.SelectNode).light.enabled);
        Assert.False(((AnnounceNode)first).light.enabled);
        Single<GameInfo>.Instance.announce = null;
        ui.ReleaseImmediately();
        // A frame runs after release so that destroyed objects are gone before the next test.
        EngineHost.RunFrame(0.01f);
    }
}

public class UiComponentPathKeyTests
{
    class PathKeyed
    {
        [UIComponent("Offset/LeftContent/EffectList/UI_AmbitPage_zengjia_glow")] public GameObject effect;
    }

    // AmbitPage names its level-up effect by its path under the default name key.
    [Fact]
    public void ANameKeyThatIsAPathFindsTheObjectAtThatPath()
    {
        // The view is loaded straight from Resources, not shown through UIHandler.
        GameObject view = Resources.Load<GameObject>("Prefabs/CustomUI/AmbitPage");
        var bound = new PathKeyed();
        Assert.True(UIComponentAttribute.InitComponents(view, bound));
        // The name key that contains slashes resolves to the same object that transform.Find
        // returns for that path.
        Assert.Same(view.transform.Find("Offset/LeftContent/EffectList/UI_AmbitPage_zengjia_glow").gameObject, bound.effect);
    }
}
