// The lobby of the main page against the server stand-in: the server's other roles stand on the
// lobby's places in front of its camera with their name boards, walk from place to place, and a tap
// on one tells its id, whose character page shows its name and level; the townspeople stand on
// their places with their boards. Then the rule the lobby rests on: the hall loaded again keeps
// what stands in it.
using System.Reflection;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;
using static Requests;

public class LobbyTests : IClassFixture<ServerStandIn>
{
    public LobbyTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    // Frames run, with the game loop's processes, until the condition holds (at most ten minutes of
    // frames: a lobby player idles up to a minute between its walks).
    static void Run(System.Func<bool> until)
    {
        for (int i = 0; i < 6000 && !until(); i++)
        {
            EngineHost.RunFrame(0.1f);
            Single<ProcessManager>.Instance.Update();
        }
    }

    [Fact]
    public void TheServersOtherRolesAndTheTownspeopleStandInTheLobbyAndATapOpensAPlayersPage()
    {
        StaticDatar.Release();
        StaticDatar.G.Init(DataStaticTests.ServedData());
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        CheckIn("veteran", "vet1234");
        GameObject units = new GameObject("Units");
        if (AvatarBank.GetSingle() == null) ui.GetUnitInstance("AvatarBank", units.transform, Vector3.one);
        MainCamera camera = MainCamera.GetSingle() ?? ui.GetUnitInstance("MainCamera", units.transform, Vector3.one).GetComponent<MainCamera>();
        // The lobby camera: on the player's hero at the origin, looking along z.
        camera.ResetCamera();
        camera.MainTransform.position = Vector3.zero;
        camera.MainTransform.rotation = Quaternion.identity;
        LobbyConfig config = LobbyConfig.GetSingle() ?? ui.GetUnitInstance("LobbyConfig", units.transform, Vector3.one).GetComponent<LobbyConfig>();
        config.Release();

        var online = (SimpleUserList)Send((uint)NetworkCmd.NC_MSG_ONLINE_LIST, false, "$id", GameInfo.Cookie, "size", "10");
        SimpleUserDataMsg ranger = online.data.Find(u => u.name == "Ranger");
        typeof(LobbyState).GetMethod("GenOnLinePlayer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Single<LobbyState>.Instance, new object[] { ranger });
        HallAI ai = Single<LobbyState>.Instance.m_ai_list[0];
        Vector3 first = ai.Hero.Pos;
        Assert.Contains(config.BornList, place => place.position == first);
        Single<LobbyState>.Instance.Show();
        Run(() => ai.board != null);
        Assert.True(ai.Hero.Go.activeSelf);
        Assert.Equal("Ranger", ai.board.name.text);
        Assert.Contains("Lv.20", ai.board.level.text);

        // It walks to another place and stops there.
        Run(() => (ai.Hero.Pos - first).magnitude > 1f && !ai.Hero.NavMesh.enabled);
        Assert.Contains(config.BornList, place => place.position != first && (place.position - ai.Hero.Pos).magnitude <= 1.01f);

        string tapped = null;
        System.Action<string> tap = id => tapped = id;
        Single<EventManager>.Instance.AddListener<string>("HERO_CLICK", tap);
        UICamera.Notify(ai.Hero.Go, "OnClick", null);
        Single<EventManager>.Instance.RemoveListener<string>("HERO_CLICK", tap);
        Assert.Equal(ranger._id, tapped);
        ui.ShowPage("CharacterInfoPage&" + tapped);
        Transform page = ui.GetPage("CharacterInfoPage").transform;
        Run(() => page.Find("Offset").gameObject.activeSelf);
        Assert.Equal("Ranger", page.Find("BaseInfo/NameLabel").GetComponent<UILabel>().text);
        Assert.Equal("20", page.Find("EquipInfo/LvLabel").GetComponent<UILabel>().text);

        // A townsperson on its place shows its board once the camera sees it.
        GameObject scene = new GameObject("UIScene");
        scene.SetActive(false);
        scene.AddComponent<UIScene>().CreateCharacterPos = scene.transform;
        scene.SetActive(true);
        MonoSingle<UIScene>.Instance.ShowNpc(10002);
        NPCInfo npc = MonoSingle<UIScene>.Instance.GetNPC(10002).GetComponentInChildren<NPCInfo>();
        Assert.Equal(config.NpcDic["10002"].position, npc.Model.Trans.position);
        Run(() => Single<BoardMgr>.Instance.pool.Exists(b => b.isActive && b.title.text == npc.GetInfo.title));

        Single<LobbyState>.Instance.Release();
        Object.Destroy(scene);
        Object.Destroy(units);
        ui.ReleaseImmediately();
    }

    [Fact]
    public void TheHallLoadedAgainKeepsWhatStandsInIt()
    {
        SceneMgr before = Single<SceneMgr>.Instance;
        SceneMgr scenes = Single<SceneMgr>.Instance = new SceneMgr();
        try
        {
            scenes.LoadAsync("Roll", null, false);
            Run(() => scenes.Loaded("Roll"));
            GameObject player = new GameObject("Player");
            bool loaded = false;
            scenes.LoadAsync("Roll", () => loaded = true, false);
            Assert.True(loaded);
            Assert.True(player != null);
            scenes.LoadAsync("CS_02", null, false);
            Run(() => scenes.Loaded("CS_02"));
            Assert.True(player == null);
        }
        finally
        {
            Single<SceneMgr>.Instance = before;
        }
    }
}
