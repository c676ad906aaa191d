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

    static System.Collections.Generic.Dictionary<int, LocalNotification> Scheduled()
    {
        object services = typeof(NotificationManager).GetField("_notificationServices", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NotificationManager.Instance);
        return (System.Collections.Generic.Dictionary<int, LocalNotification>)services.GetType().GetField("mScheduled", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(services);
    }

    // Leaving for the background schedules the served CustomNotification rows under the boot
    // scene's names; coming back cancels the full stamina one and schedules the others again.
    [Fact]
    public void PauseSchedulesTheCustomNotificationsAndResumeCancelsFullPower()
    {
        StaticDatar.Release();
        StaticDatar.G.Init(DataStaticTests.ServedData());
        GameObject core = new GameObject("GameCore");
        core.SetActive(false);
        HOSLocalNotificationTaskManager tasks = core.AddComponent<HOSLocalNotificationTaskManager>();
        tasks.EventTypeNames = Resources.Load<GameObject>("Scenes/Boot").GetComponent<HOSLocalNotificationTaskManager>().EventTypeNames;
        core.SetActive(true);
        tasks.AddLocalNotificationEvent(9, "FullPower", LocalNotificationType.TypeExclusiveAndReplaceable, "full", "full", "full", 600, false);

        EngineHost.Pause(true);
        int fullPower = tasks.EventTypeNames.IndexOf("FullPower");
        Assert.True(Scheduled().ContainsKey(fullPower));
        foreach (JDCustomNotification row in StaticDatar.G.m_CustomNotification_dic.Values)
            Assert.Equal(row.msg, Scheduled()[tasks.EventTypeNames.IndexOf(row.pusgType)].Msg);

        EngineHost.Pause(false);
        Assert.False(Scheduled().ContainsKey(fullPower));
        Assert.True(Scheduled().ContainsKey(tasks.EventTypeNames.IndexOf("Week")));
        Object.Destroy(core);
        EngineHost.RunFrame(0.01f);
    }
}
