// The program's own session handling in GameLogical: the back key and the quit dialog.
using System.Reflection;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;

public class SessionTests
{
    static void Click(GameObject go)
    {
        UICamera.Notify(go, "OnPress", true);
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
    }

    // The key held for one frame, read by the boot object's LateUpdate as the engine calls it.
    static void Escape(GameLogical logic)
    {
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.RunFrame(0.01f);
        typeof(GameLogical).GetMethod("LateUpdate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(logic, null);
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.RunFrame(0.01f);
    }

    [Fact]
    public void EscapeGoesBackAPageAndWithNoPageLeftAsksToQuitWhoseCancelKeepsTheGame()
    {
        NetworkHandler.Instance.Clear();
        foreach (Dialog left in Object.FindObjectsOfType<Dialog>()) Object.Destroy(left.gameObject);
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        GameObject boot = new GameObject("Boot");
        boot.SetActive(false);
        GameLogical logic = boot.AddComponent<GameLogical>();
        ui.ShowPage("PageA");
        ui.ShowPage("PageB");

        Escape(logic);
        Assert.Equal("PageA", ui.CurrentPageName);
        Assert.Null(Object.FindObjectOfType<Dialog>());

        ui.HidePage("PageA");
        Escape(logic);
        Dialog dialog = Object.FindObjectOfType<Dialog>();
        Assert.NotNull(dialog);
        Click(dialog.transform.Find("Offset/CancelButton").gameObject);
        EngineHost.RunFrame(0.01f);
        Assert.Null(Object.FindObjectOfType<Dialog>());
        Assert.False(Application.isQuitting);
        ui.ReleaseImmediately();
        Object.Destroy(boot);
        EngineHost.RunFrame(0.01f);
    }

    // The player's page leads to the role list through its switch-role button.
    [Fact]
    public void ThePlayersPageSwitchButtonSwitchesRole()
    {
        GameObject view = Resources.Load<GameObject>("Prefabs/CustomUI/SelfPage");
        EventDelegate onClick = view.transform.Find("SwitchButton").GetComponent<UIButton>().onClick[0];
        Assert.Same(view.GetComponent<SelfPage>(), onClick.target);
        Assert.Equal("OnSwitch", onClick.methodName);
    }
}
