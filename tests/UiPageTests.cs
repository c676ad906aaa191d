// Pages, their back stack and dialogs, shown through UIHandler from the views under src/Resources.
using GameCore;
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
}
