// The program's own session handling in GameLogical: the back key and the quit dialog.
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;

public class SessionTests
{
    /// <summary>
    /// Sends a press, a release and then a click to the object in that order, so a handler that
    /// reacts to the release or to the click sees a full tap, as a button gets it in play.
    /// </summary>
    static void Click(GameObject go)
    {
        UICamera.Notify(go, "OnPress", true);
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
    }

    // The key held for one frame, read by the boot object's LateUpdate as the engine calls it.
    static void Escape(GameLogical logic)
    {
        // The key is set before the frame runs, so the engine's input state reports it down when
        // LateUpdate reads it; LateUpdate is private, so it is called on the instance by
        // reflection.
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.RunFrame(0.01f);
        typeof(GameLogical).GetMethod("LateUpdate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(logic, null);
        // Releasing the key and running one more frame leaves it up, so the next Escape call is
        // read as a fresh press and not as a key still held.
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.RunFrame(0.01f);
    }

    [Fact]
    public void EscapeGoesBackAPageAndWithNoPageLeftAsksToQuitWhoseCancelKeepsTheGame()
    {
        // Leftover requests and dialogs from other tests are cleared first, because the later
        // checks find any Dialog in the scene, not only one this test made.
        NetworkHandler.Instance.Clear();
        foreach (Dialog left in Object.FindObjectsOfType<Dialog>()) Object.Destroy(left.gameObject);
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        GameObject boot = new GameObject("Boot");
        // The object is inactive when GameLogical is added, so Unity holds back its Awake and
        // Start; the test drives the component only through the LateUpdate call in Escape.
        boot.SetActive(false);
        GameLogical logic = boot.AddComponent<GameLogical>();
        // With two pages stacked, the first Escape should step from PageB back to PageA and open
        // no dialog.
        ui.ShowPage("PageA");
        ui.ShowPage("PageB");

        Escape(logic);
        Assert.Equal("PageA", ui.CurrentPageName);
        Assert.Null(Object.FindObjectOfType<Dialog>());

        // With PageA hidden no page is left, so the next Escape takes the quit path and opens a
        // Dialog.
        ui.HidePage("PageA");
        Escape(logic);
        Dialog dialog = Object.FindObjectOfType<Dialog>();
        Assert.NotNull(dialog);
        // The cancel button sits under the dialog's Offset child, and the tap goes through Click
        // so the button handles it as it would in play.
        Click(dialog.transform.Find("Offset/CancelButton").gameObject);
        // Object.Destroy takes effect at the end of a frame, so one frame is run before checking
        // that the dialog is gone.
        EngineHost.RunFrame(0.01f);
        Assert.Null(Object.FindObjectOfType<Dialog>());
        Assert.False(Application.isQuitting);
        // The pages and the boot object are released, and the last frame lets the destroy finish
        // before the next test runs.
        ui.ReleaseImmediately();
        Object.Destroy(boot);
        EngineHost.RunFrame(0.01f);
    }

    // The player's page leads to the role list through its switch-role button.
    [Fact]
    public void ThePlayersPageSwitchButtonSwitchesRole()
    {
        // The prefab asset itself is checked, not an instance, so the wiring under test is the one
        // saved in the prefab.
        GameObject view = Resources.Load<GameObject>("Prefabs/CustomUI/SelfPage");
        // Only the button's first onClick delegate is read; it must target the SelfPage on the
        // same prefab and name its OnSwitch method.
        EventDelegate onClick = view.transform.Find("SwitchButton").GetComponent<UIButton>().onClick[0];
        Assert.Same(view.GetComponent<SelfPage>(), onClick.target);
        Assert.Equal("OnSwitch", onClick.methodName);
    }

    static System.Collections.Generic.Dictionary<int, LocalNotification> Scheduled()
    {
        // Both fields are private, so reflection walks from the NotificationManager singleton to
        // its services object and then to that object's mScheduled map; the tests index that map
        // by a name's position in EventTypeNames.
        object services = typeof(NotificationManager).GetField("_notificationServices", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NotificationManager.Instance);
        return (System.Collections.Generic.Dictionary<int, LocalNotification>)services.GetType().GetField("mScheduled", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(services);
    }

    // Leaving for the background schedules the served CustomNotification rows under the boot
    // scene's names; coming back cancels the full stamina one and schedules the others again.
    [Fact]
    public void PauseSchedulesTheCustomNotificationsAndResumeCancelsFullPower()
    {
        // Static data is reset and loaded from the served rows, so m_CustomNotification_dic holds
        // the rows that the loop below checks.
        StaticDatar.Release();
        StaticDatar.G.Init(DataStaticTests.ServedData());
        GameObject core = new GameObject("GameCore");
        // The object stays inactive while EventTypeNames is copied from the Boot scene's manager;
        // activating it afterwards lets the manager wake with those names, so the positions match
        // the ones looked up below.
        core.SetActive(false);
        HOSLocalNotificationTaskManager tasks = core.AddComponent<HOSLocalNotificationTaskManager>();
        tasks.EventTypeNames = Resources.Load<GameObject>("Scenes/Boot").GetComponent<HOSLocalNotificationTaskManager>().EventTypeNames;
        core.SetActive(true);
        // FullPower is added by hand as an exclusive, replaceable event, so the resume has an
        // entry to cancel.
        tasks.AddLocalNotificationEvent(9, "FullPower", LocalNotificationType.TypeExclusiveAndReplaceable, "full", "full", "full", 600, false);

        EngineHost.Pause(true);
        int fullPower = tasks.EventTypeNames.IndexOf("FullPower");
        Assert.True(Scheduled().ContainsKey(fullPower));
        // Each served row must be scheduled under the position of its pusgType in EventTypeNames,
        // carrying its msg as the text.
        foreach (JDCustomNotification row in StaticDatar.G.m_CustomNotification_dic.Values)
            Assert.Equal(row.msg, Scheduled()[tasks.EventTypeNames.IndexOf(row.pusgType)].Msg);

        EngineHost.Pause(false);
        // After the resume, FullPower's entry is gone and Week's is present again.
        Assert.False(Scheduled().ContainsKey(fullPower));
        Assert.True(Scheduled().ContainsKey(tasks.EventTypeNames.IndexOf("Week")));
        Object.Destroy(core);
        EngineHost.RunFrame(0.01f);
    }

    // One battle frame: [length][type][status] as big-endian ints, then the message's bytes.
    // The next frame that is not a beat (type 0), which the connection sends on its own clock.
    static int[] ReadFrame(NetworkStream s)
    {
        // v holds length, type and status; the length counts the eight bytes of type and status
        // plus the body, so a length of 8 means an empty body.
        int[] v = new int[3];
        do
        {
            // While nothing has arrived, engine frames run, at most 500 of 0.02 s, so the code
            // under test keeps running during the wait; after that the read blocks.
            for (int i = 0; i < 500 && !s.DataAvailable; i++) EngineHost.RunFrame(0.02f);
            byte[] head = new byte[12];
            // Read can return fewer bytes than asked for, so it loops until all twelve header
            // bytes are in.
            for (int n = 0; n < 12;) n += s.Read(head, n, 12 - n);
            // Each int is rebuilt big-endian: bytes 0,0,0,8 give (0<<24)|(0<<16)|(0<<8)|8 = 8.
            for (int i = 0; i < 3; i++) v[i] = (head[i * 4] << 24) | (head[i * 4 + 1] << 16) | (head[i * 4 + 2] << 8) | head[i * 4 + 3];
            byte[] body = new byte[v[0] - 8];
            // The body is read in full even though it is unused, so the next header starts at the
            // right byte.
            for (int n = 0; n < body.Length;) n += s.Read(body, n, body.Length - n);
        } while (v[1] == 0);
        return v;
    }

    static NetworkStream Accept(TcpListener battle)
    {
        // The accept runs as a task while engine frames are pumped, at most 500, since the side
        // that connects is the code under test; Result then waits if the task is still pending.
        System.Threading.Tasks.Task<TcpClient> client = battle.AcceptTcpClientAsync();
        for (int i = 0; i < 500 && !client.IsCompleted; i++) EngineHost.RunFrame(0.02f);
        return client.Result.GetStream();
    }

    // A fight's quick reconnect (too many refused moves) shows ReLinkPage and joins the fight room
    // again as a reconnect; the room's yes marks the fight for the reset that closes the page.
    [Fact]
    public void QuickReconnectShowsReLinkPageAndRejoinsTheRoomAsAReconnect()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint when the
        // room is joined.
        TcpListener battle = new TcpListener(IPAddress.Loopback, 0);
        battle.Start();
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        GameObject main = new GameObject("GameMain");
        main.AddComponent<OnlineMgr>();
        main.AddComponent<MessageCenter>();
        // One frame lets the two new components run their start-up before the fight is joined.
        EngineHost.RunFrame(0.02f);
        // The fight type is saved and put back at the end, because FightState is a shared
        // singleton.
        FightType before = Single<FightState>.Instance.currentFightType;
        Single<FightState>.Instance.currentFightType = FightType.ARENA;
        OnlineMgr.GetSingle().JoinFightRoom("room1", "127.0.0.1", ((IPEndPoint)battle.LocalEndpoint).Port.ToString());
        Assert.Equal((int)SocketMsgType.JOIN_FIGHT_REQ, ReadFrame(Accept(battle))[1]);

        // After the quick reconnect the connection arrives anew on the same listener, and its
        // first non-beat frame must be a reconnect request, not a join.
        SockertMgr.GetSingle().QuckReconnect();
        Assert.Equal("ReLinkPage", ui.CurrentPageName);
        NetworkStream again = Accept(battle);
        Assert.Equal((int)SocketMsgType.RECONNECT_FIGHT_REQ, ReadFrame(again)[1]);
        // The reply is one header-only frame in ReadFrame's layout, with a length field of 8 and a
        // status of 1.
        again.Write(new byte[] { 0, 0, 0, 8, 0, 0, 0x27, 0x1d, 0, 0, 0, 1 });
        // The test waits through engine frames, at most 500, for FightDitry to be set by the
        // reply.
        for (int i = 0; i < 500 && !Single<FightState>.Instance.FightDitry; i++) EngineHost.RunFrame(0.02f);
        Assert.False(Single<FightState>.Instance.NeedQuickReconnect);
        Assert.Equal((int)SocketMsgType.SYS_FIGHT_REQ, ReadFrame(again)[1]);

        // Shared singleton state is put back, and the socket, listener, pages and object are
        // closed, so later tests do not see this fight.
        Single<FightState>.Instance.FightDitry = false;
        Single<FightState>.Instance.currentFightType = before;
        SockertMgr.GetSingle().Close();
        battle.Stop();
        ui.ReleaseImmediately();
        Object.Destroy(main);
        EngineHost.RunFrame(0.01f);
    }
}
