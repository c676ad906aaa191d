// The developer's tools as the program reaches them: the command line's answer, a dialog's detail in
// the log view, and a served hot-fix's handler for a page's showing.
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;

public class DebugToolsTests
{
    static void Click(GameObject go)
    {
        UICamera.Notify(go, "OnPress", true);
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
    }

    [Fact]
    public void ALineTypedIntoTheCommandLineIsAnsweredThere()
    {
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        ui.ShowControl("CommandLineControl", 2200);
        CommandLineControl control = CommandLineControl.Instance;
        control.SwitchVisible();
        Assert.True(control.content.gameObject.activeSelf);
        control.input.value = "nosuch 1";
        control.input.Submit();
        Assert.Contains("Unknown command: nosuch", control.output.value);
        control.SwitchVisible();
        Assert.False(control.content.gameObject.activeSelf);
        ui.ReleaseImmediately();
    }

    [Fact]
    public void ADialogsHelpButtonShowsItsDetailInTheLogView()
    {
        NetworkHandler.Instance.Clear();
        foreach (Dialog left in Object.FindObjectsOfType<Dialog>()) Object.Destroy(left.gameObject);
        EngineHost.RunFrame(0.01f);
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        Config.ModeDebug = true;
        try
        {
            ui.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, "failed", null, "the detail");
            Dialog dialog = Object.FindObjectOfType<Dialog>();
            Assert.True(dialog.helpBtn.gameObject.activeSelf);
            Click(dialog.helpBtn.gameObject);
            LogControl log = Object.FindObjectOfType<LogControl>();
            Assert.Equal("the detail", log.transform.Find("DescriptionLabel").GetComponent<UILabel>().text);

            Config.ModeDebug = false;
            ui.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, "failed", null, "the detail");
            Assert.False(Object.FindObjectsOfType<Dialog>()[1].helpBtn.gameObject.activeSelf);
        }
        finally
        {
            Config.ModeDebug = false;
            ui.ReleaseImmediately();
        }
    }

    [Fact]
    public void AServedHandlerRunsWhenItsPageShowsAndOneThatFailsLeavesThePageShown()
    {
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        HotfixManager hotfix = Single<HotfixManager>.Instance;
        hotfix.ClearHotfixScript();
        hotfix.hotscripts = "ReplaceShowPageCallback-PageA-1@_G['ReplaceShowPageCallback-PageA'] = { main = function(step, view) shownBy = 'hot-fix' end }"
            + "#BeforeShowPageCallback-PageB-1@_G['BeforeShowPageCallback-PageB'] = { main = function(step, view) error('failing hot-fix') end }";
        hotfix.parse();
        try
        {
            ui.ShowPage("PageA");
            Assert.Equal("hot-fix", LuaEngine.Instance.Interpreter["shownBy"]);
            Assert.True(ui.GetPage("PageA").activeSelf);
            ui.ShowPage("PageB");
            Assert.Equal("PageB", ui.CurrentPageName);
            Assert.True(ui.GetPage("PageB").activeSelf);
        }
        finally
        {
            hotfix.ClearHotfixScript();
            ui.ReleaseImmediately();
        }
    }
}
