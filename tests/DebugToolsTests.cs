// The developer's tools as the program reaches them: the command line's answer, a failing served
// handler's exception in the command line and the dialog's log view, and a page's served handler.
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

    // A served handler that fails at a page's showing is logged as an exception: the boot object's
    // HandleLog writes it to the command line and, on a ModeDebug device, opens the exception dialog,
    // whose help button shows it in the log view; the page shows all the same.
    [Fact]
    public void AFailingServedHandlerIsLoggedThePageShowsAndTheDialogsHelpButtonShowsItsDetail()
    {
        NetworkHandler.Instance.Clear();
        foreach (Dialog left in Object.FindObjectsOfType<Dialog>()) Object.Destroy(left.gameObject);
        EngineHost.RunFrame(0.01f);
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        ui.ShowControl("CommandLineControl", 2200);
        GameObject boot = new GameObject("Boot");
        boot.SetActive(false);
        Application.LogCallback handleLog = (Application.LogCallback)System.Delegate.CreateDelegate(typeof(Application.LogCallback), boot.AddComponent<GameLogical>(), "HandleLog");
        Application.logMessageReceived += handleLog;
        HotfixManager hotfix = Single<HotfixManager>.Instance;
        hotfix.ClearHotfixScript();
        hotfix.hotscripts = "BeforeShowPageCallback-PageB-1@_G['BeforeShowPageCallback-PageB'] = { main = function(view) error('failing hot-fix') end }";
        hotfix.parse();
        Config.ModeDebug = true;
        try
        {
            ui.ShowPage("PageB");
            Assert.True(ui.GetPage("PageB").activeSelf);
            Assert.Contains("failing hot-fix", CommandLineControl.Instance.output.GetComponent<UILabel>().text);
            Dialog dialog = Object.FindObjectOfType<Dialog>();
            Assert.True(dialog.helpBtn.gameObject.activeSelf);
            Click(dialog.helpBtn.gameObject);
            LogControl log = Object.FindObjectOfType<LogControl>();
            Assert.StartsWith("LuaException: [string \"chunk\"]:1: failing hot-fix\n", log.transform.Find("DescriptionLabel").GetComponent<UILabel>().text);
            Click(log.transform.Find("CloseButton").gameObject);
            Assert.False(log.gameObject.activeSelf);

            // Off a ModeDebug device the dialog carries no detail: its help button stays hidden.
            Config.ModeDebug = false;
            ui.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, "failed", null, "the detail");
            Assert.False(Object.FindObjectsOfType<Dialog>()[1].helpBtn.gameObject.activeSelf);
        }
        finally
        {
            Application.logMessageReceived -= handleLog;
            Config.ModeDebug = false;
            hotfix.ClearHotfixScript();
            ui.ReleaseImmediately();
            Object.Destroy(boot);
            EngineHost.RunFrame(0.01f);
        }
    }

    // A served handler for a page's showing runs when the page is shown, after the page's own step.
    [Fact]
    public void AServedHandlerRunsWhenItsPageShows()
    {
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        HotfixManager hotfix = Single<HotfixManager>.Instance;
        hotfix.ClearHotfixScript();
        hotfix.hotscripts = "AfterShowPageCallback-PageA-1@_G['AfterShowPageCallback-PageA'] = { main = function(view) shownBy = view.name end }";
        hotfix.parse();
        try
        {
            ui.ShowPage("PageA");
            Assert.Equal("PageA", LuaEngine.Instance.Interpreter["shownBy"]);
            Assert.True(ui.GetPage("PageA").activeSelf);
        }
        finally
        {
            hotfix.ClearHotfixScript();
            ui.ReleaseImmediately();
        }
    }
}
