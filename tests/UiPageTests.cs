// Pages, their back stack and dialogs, shown through UIHandler from the views under src/Resources.
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;

public class UiPageTests
{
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
        ui.ShowPage("GuidePage&3");

        GameObject guide = ui.GetPage("GuidePage");
        Assert.True(guide.activeInHierarchy);
        Assert.Equal("3", guide.GetComponent<GuidePage>().arg);
        Assert.True(facade.gameObject.activeSelf);
        Assert.Equal("GuidePage", ui.CurrentPageName);

        Click(guide.transform.Find("CloseButton").gameObject);
        Assert.Equal("FacadePage", ui.CurrentPageName);
        Assert.False(guide.activeSelf);
        Assert.True(ui.GetPageInfo("FacadePage").pop);
        ui.ReleaseImmediately();
    }

    [Fact]
    public void TheBackStackSkipsRemovedPagesAndStartsAgainOnADirectionalPage()
    {
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        ui.ShowPage("PageA");
        ui.ShowPage("PageB");
        ui.ShowPage("PageC&x");
        Assert.Equal("x", ui.GetPageInfo("PageC").view.arg);
        Assert.False(ui.GetPage("PageA").activeSelf);

        ui.RemovePageInStack("PageB");
        ui.ShowLastPage();
        Assert.Equal("PageA", ui.CurrentPageName);
        Assert.True(ui.GetPage("PageA").activeSelf);
        Assert.False(ui.GetPage("PageC").activeSelf);

        ui.ShowDirectionalPage("PageB");
        ui.ShowLastPage();
        Assert.Equal("PageB", ui.CurrentPageName);
        Assert.False(ui.PageStackContains("PageA"));
        ui.ReleaseImmediately();
    }

    [Fact]
    public void ADialogsButtonsAnswerAndCloseIt()
    {
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        string answer = null;
        ui.ShowDialog(DialogStyle.DS_ConfirmCancel, "title", "question", s => answer = s);
        Dialog dialog = Object.FindObjectOfType<Dialog>();
        Assert.Equal("question", dialog.contentLbl.text);
        Click(dialog.transform.Find("Offset/CancelButton").gameObject);
        Assert.Equal("cancel", answer);
        EngineHost.RunFrame(0.01f);
        Assert.Null(Object.FindObjectOfType<Dialog>());

        ui.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, "notice", s => answer = s);
        dialog = Object.FindObjectOfType<Dialog>();
        Assert.False(dialog.leftBtn.gameObject.activeSelf);
        Click(dialog.centerBtn.gameObject);
        Assert.Equal("confirm", answer);
        EngineHost.RunFrame(0.01f);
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
        for (int i = 0; i < 12; i++) news.Add(new AnnounceInfo { name = "n" + i, msg = "m" + i });
        Single<GameInfo>.Instance.announce = new AnnounceData { data = news };
        page.viewHelper.Init(news);

        Node first = page.viewHelper.Nodes[0];
        Assert.Equal("n0", ((AnnounceNode)first).Title.text);
        Assert.True(page.viewHelper.Nodes.Count < news.Count);
        Click(page.viewHelper.Nodes[2].gameObject);
        Assert.Equal("m2", page.content.text);
        Assert.True(((AnnounceNode)page.viewHelper.SelectNode).light.enabled);
        Assert.False(((AnnounceNode)first).light.enabled);
        Single<GameInfo>.Instance.announce = null;
        ui.ReleaseImmediately();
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
        GameObject view = Resources.Load<GameObject>("Prefabs/CustomUI/AmbitPage");
        var bound = new PathKeyed();
        Assert.True(UIComponentAttribute.InitComponents(view, bound));
        Assert.Same(view.transform.Find("Offset/LeftContent/EffectList/UI_AmbitPage_zengjia_glow").gameObject, bound.effect);
    }
}

public class UiEveryPageTests
{
    // The list helpers and the framework a view binds: a fault thrown from one of them, or a "view:" warning (a member
    // or type the view names that does not exist), is a view that does not bind.
    static readonly string[] Framework = { "ScrollViewHelper.", "UINodeList.", "UIPoolList.", "GroupBtns.", "BtnView.", "TabView.", "TabViewHelper.", "SelectableContainer.", "GameCore.UIHandler." };

    [Fact]
    public void EveryPageViewBindsItsListsAndButtons()
    {
        StaticDatar.Release();
        StaticDatar.G.Init(System.IO.File.ReadAllText(System.IO.Directory.GetFiles(ServedDataDir(), "StaticData_*")[0]));
        var faults = new System.Collections.Generic.List<string>();
        string current = null;
        Application.LogCallback log = (msg, stack, type) =>
        {
            string top = stack.TrimStart().Split('\n')[0];
            if (msg.StartsWith("view:") || type == LogType.Exception && System.Array.Exists(Framework, f => top.StartsWith("at " + f)))
                faults.Add(current + ": " + msg + " " + top);
        };
        Application.logMessageReceived += log;
        try
        {
            foreach (string file in System.IO.Directory.GetFiles(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "Prefabs", "CustomUI"), "*Page.prefab"))
            {
                current = System.IO.Path.GetFileNameWithoutExtension(file);
                UIHandler ui = new UIHandler();
                Single<UIHandler>.Instance = ui;
                try
                {
                    ui.ShowPage(current);
                    EngineHost.RunFrame(0.02f);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
                ui.ReleaseImmediately();
                EngineHost.RunFrame(0.02f);
            }
        }
        finally
        {
            Application.logMessageReceived -= log;
            NetworkHandler.Instance.Clear();
            Time.timeScale = 1f;
        }
        Assert.True(faults.Count == 0, string.Join("\n", faults));
    }

    static string ServedDataDir()
    {
        string dir = System.AppContext.BaseDirectory;
        while (!System.IO.Directory.Exists(System.IO.Path.Combine(dir, "stubs", "Server", "data"))) { dir = System.IO.Path.GetDirectoryName(dir); }
        return System.IO.Path.Combine(dir, "stubs", "Server", "data");
    }
}
