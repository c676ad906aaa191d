// The player's own pages against the server stand-in, shown through UIHandler from their views and
// touched as the player touches them: the profile, the settings kept over a new log-in, a head frame
// and a title chosen, the gift code, another player's profile (from its chat line's name) and
// character; then the rules they rest on: what the role does not own and a used or unknown code are
// refused.
using System.Diagnostics;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;
using static Requests;

public class SelfTests : IClassFixture<ServerStandIn>
{
    public SelfTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    /// <summary>
    /// Sends the full sequence a touch produces, press down, press up and click, for widgets that
    /// act on any of them.
    /// </summary>
    static void Click(GameObject go)
    {
        UICamera.Notify(go, "OnPress", true);
        UICamera.Notify(go, "OnPress", false);
        UICamera.Notify(go, "OnClick", null);
    }

    /// <summary>
    /// Runs 0.05 s frames until the condition holds or 10 s pass; it returns quietly on time-out
    /// and leaves the assertions after it to fail.
    /// </summary>
    static void Run(System.Func<bool> until)
    {
        var clock = Stopwatch.StartNew();
        while (!until() && clock.Elapsed.TotalSeconds < 10) EngineHost.RunFrame(0.05f);
    }

    static string StaticFile()
    {
        string dir = System.AppContext.BaseDirectory;
        while (!System.IO.Directory.Exists(System.IO.Path.Combine(dir, "stubs", "Server"))) dir = System.IO.Path.GetDirectoryName(dir);
        // Takes the first file whose name starts with StaticData_ in the server's data folder.
        return System.IO.Directory.GetFiles(System.IO.Path.Combine(dir, "stubs", "Server", "data"), "StaticData_*")[0];
    }

    // Checks in the seed's veteran, or a new role under that name, as the login does, with a page
    // handler of its own.
    static UIHandler CheckIn(string name)
    {
        // The static data is released and loaded again from the served file on every check-in, so
        // each test starts from that file.
        StaticDatar.Release();
        StaticDatar.G.Init(System.IO.File.ReadAllText(StaticFile()));
        string password = name == "veteran" ? "vet1234" : "secret";
        // This Send overload returns a refusal rather than asserting, so registering a name a
        // second time is refused and the check-in goes on.
        if (name != "veteran") Send(NetworkCmd.NC_MSG_PLATFROM_REGISTER, "username", name, "password", password);
        var token = (ServerToken)Send(NetworkCmd.NC_MSG_PLATFROM_LOGIN, "username", name, "password", password);
        var roles = (ServerListMsg)Send(NetworkCmd.NC_MSG_SERVER_ROLE_LIST, "sid", "1", "oid", token.data.oid);
        // An account with roles uses the one entered last, or the first on server 1; an account
        // without roles gets a new one.
        string uid = roles.data.Count > 0 ? token.data.login?.uid ?? roles.data[0]._id
            : ((CreateMsg)Send(NetworkCmd.NC_MSG_CREATE, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1")).data._id;
        var checkin = (CheckinMsg)Send(NetworkCmd.NC_MSG_CHECKIN, "uid", uid, "oid", token.data.oid, "token", token.data.token);
        GameInfo.UserInfo = new UserData();
        // The user data is filled from the check-in reply, and the UID and cookie kept in GameInfo
        // are taken from it; the cookie is sent as "$id" on later requests.
        GameInfo.UserInfo.Update(checkin);
        GameInfo.UID = GameInfo.UserInfo.UID;
        GameInfo.Cookie = GameInfo.UserInfo.Cookie;
        UIHandler ui = new UIHandler();
        // A fresh UIHandler is installed as the singleton that pages are shown through; each test
        // releases it at the end.
        Single<UIHandler>.Instance = ui;
        return ui;
    }

    static GameObject Find(View page, string path)
    {
        // A path that does not exist fails here with a NullReferenceException.
        return page.transform.Find(path).gameObject;
    }

    [Fact]
    public void TheProfileShowsTheRolesOwnData()
    {
        UIHandler ui = CheckIn("veteran");
        SelfPage page = ui.ShowPage<SelfPage>();
        Assert.Equal("Veteran", page.name.text);
        Assert.Equal("30", page.level.text);
        Assert.Equal("3", page.vip.text);
        Assert.Equal(GameInfo.UserInfo.FightValue.ToString(), page.combat_val.text);
        // The values of the seeded role: level 30, VIP 3 and 50 of 100 experience.
        Assert.Equal("50/100", page.exp_val.text);
        ui.ReleaseImmediately();
    }

    [Fact]
    public void ASettingChangedIsStillSetAfterLoggingInAgain()
    {
        UIHandler ui = CheckIn("veteran");
        SysSettingPage page = ui.ShowPage<SysSettingPage>();
        Click(Find(page, "Units/Music/Off"));
        // The setting is kept in the static Config as well as on the server.
        Assert.False(Config.MusicOpen);
        ui.ReleaseImmediately();

        // A new check-in and a fresh settings page show the Off selection still marked.
        ui = CheckIn("veteran");
        page = ui.ShowPage<SysSettingPage>();
        Assert.True(Find(page, "Units/Music/Off/Select").GetComponent<UISprite>().enabled);
        Assert.False(Find(page, "Units/Music/On/Select").GetComponent<UISprite>().enabled);
        // Switching music back on restores the setting for the tests that come after.
        Click(Find(page, "Units/Music/On"));
        Assert.True(Config.MusicOpen);
        ui.ReleaseImmediately();
    }

    // The served base row open-switch-account shows the settings page's log-out (clear data) button.
    [Fact]
    public void TheSettingsPageOffersLogOutWhenAccountSwitchingIsOpen()
    {
        UIHandler ui = CheckIn("veteran");
        SysSettingPage page = ui.ShowPage<SysSettingPage>();
        Assert.True(page.clearBtn.gameObject.activeSelf);
        // The button's first click delegate calls ClearLocalData.
        Assert.Equal("ClearLocalData", page.clearBtn.onClick[0].methodName);
        ui.ReleaseImmediately();
    }

    [Fact]
    public void AHeadFrameChosenIsWornOnTheProfileAndALockedOneIsRefused()
    {
        UIHandler ui = CheckIn("veteran");
        HeadFramePage frames = ui.ShowPage<HeadFramePage>();
        Click(Find(frames, "HeadFramePoolList/HeadFrameSelectUnit0"));
        // Waits until the chosen frame, 0, is in the role's first skin slot.
        Run(() => GameInfo.UserInfo.skin[0] == 0);
        Assert.Equal("head_frame_0", ui.ShowPage<SelfPage>().Frame.spriteName);

        var refused = Send(NetworkCmd.NC_MSG_HEAD_FRAME, "$id", GameInfo.Cookie, "id", "2");
        Assert.Equal("HeadFrameLocked", refused.msg);
        // Frame 1 is accepted, and the reply lists the frames the role holds.
        Assert.Equal(new[] { 1 }, ((IntListMsg)Send(NetworkCmd.NC_MSG_HEAD_FRAME, "$id", GameInfo.Cookie, "id", "1")).data);
        ui.ReleaseImmediately();
    }

    [Fact]
    public void ATitleChosenShowsOnTheNameBoardAndCountsItsAttributesWhileOneNotOwnedIsRefused()
    {
        UIHandler ui = CheckIn("veteran");
        TitlePage page = ui.ShowPage<TitlePage>();
        Click(Find(page, "ScrollView/TitleNode1"));
        Click(Find(page, "PresentationInfo/ActivelButton"));
        // The presentation button puts title 40002 into slot 0, and the attribute button puts it
        // into slot 1, which raises the fight value.
        Run(() => GameInfo.UserInfo.TUse[0] == 40002);
        int power = GameInfo.UserInfo.FightValue;
        Click(Find(page, "AttributeInfo/ActivelButton"));
        Run(() => GameInfo.UserInfo.TUse[1] == 40002);
        Assert.True(GameInfo.UserInfo.FightValue > power);
        // The name board comes from the UIHandler's units and is filled from the role's own data.
        NameBord board = ui.GetUnitInstance("NameBord").GetComponent<NameBord>();
        board.SetInfo(GameInfo.UserInfo);
        Assert.Contains("Veteran", board.title.text);

        var refused = Send(NetworkCmd.NC_MSG_TITLE_ACTIVE, "$id", GameInfo.Cookie, "id", "40003", "pos", "0");
        Assert.Equal("TitleNotOwned", refused.msg);
        // Both title slots are cleared, because the server keeps the role's state for the later
        // tests of this class.
        Send(NetworkCmd.NC_MSG_TITLE_ACTIVE, "$id", GameInfo.Cookie, "id", "0", "pos", "0");
        Send(NetworkCmd.NC_MSG_TITLE_ACTIVE, "$id", GameInfo.Cookie, "id", "0", "pos", "1");
        Object.Destroy(board.gameObject);
        ui.ReleaseImmediately();
    }

    [Fact]
    public void AGiftCodeGrantsItsItemsOnceAndAWrongOneIsRefused()
    {
        // A new role is used, so the code has not been spent yet.
        UIHandler ui = CheckIn("gifted");
        long diamonds = GameInfo.UserInfo.Diamond;
        InventionCodePage page = ui.ShowPage<InventionCodePage>();
        page.uiInput.value = "WELCOME2026";
        Click(Find(page, "ConfirmButton"));
        Run(() => GameInfo.UserInfo.Diamond > diamonds);
        // The code grants exactly 100 diamonds.
        Assert.Equal(diamonds + 100, GameInfo.UserInfo.Diamond);

        // The same code a second time is refused, as is an unknown one.
        Assert.Equal("CodeUsed", Send(NetworkCmd.NC_MSG_REWARD_CODE, "$id", GameInfo.Cookie, "key", "WELCOME2026").msg);
        Assert.Equal("CodeNotExist", Send(NetworkCmd.NC_MSG_REWARD_CODE, "$id", GameInfo.Cookie, "key", "WRONG2026").msg);
        ui.ReleaseImmediately();
    }

    [Fact]
    public void ATitleFromAGiftCodeIsOwnedAndItsRewardOpensItsInfoPage()
    {
        UIHandler ui = CheckIn("titled");
        InventionCodePage page = ui.ShowPage<InventionCodePage>();
        page.uiInput.value = "HERO2026";
        Click(Find(page, "ConfirmButton"));
        // Waits until title 40003 counts as owned.
        Run(() => TitleHelper.TitleAvalible(40003));
        // Clicking the reward's item on the page that shows what was received opens the title's
        // info page.
        Click(ui.GetPage("GetPage").transform.Find("Grid/ItemUnit").gameObject);
        Transform info = ui.GetPage("TitleInfoPage").transform;
        Assert.Equal("[ Hero ]", info.Find("TitleLabel").GetComponent<UILabel>().text);
        Assert.Equal("Strength +30", info.Find("AttrRoot/EffectNode/EffectLabel").GetComponent<UILabel>().text);
        ui.ReleaseImmediately();
    }

    [Fact]
    public void AnotherPlayersProfileAndCharacterShowTheirLevelClassPowerAndAttributes()
    {
        CheckIn("veteran");
        // The veteran's uid is kept before the next check-in replaces GameInfo.UID.
        string veteran = GameInfo.UID;
        UIHandler ui = CheckIn("looker");
        // The role's model, as the boot scene's units give it to the character view.
        GameObject units = new GameObject("Units");
        // The character view needs this unit from the UIHandler under an object named Units.
        ui.GetUnitInstance("AvatarBank", units.transform, Vector3.one);
        // The veteran's world line, as the message center hands it on; its name opens the profile.
        Single<ChatMsgData>.Instance.UpdateChats(new ChatInfo { id = "1", cid = 1, uid = veteran, name = "Veteran", msg = "hello", lv = 30, zhiye = 1, time = "0" });
        ChatPage chat = ui.ShowPage<ChatPage>();
        // The game loop's timers, which list the channel's lines.
        Single<TimerMgr>.Instance.Update(0f);
        ChatInfoNode line = null;
        Run(() => (line = chat.GetComponentInChildren<ChatInfoNode>()) != null);
        // Clicking the line's name opens that player's profile page.
        Click(line.playerImfo.nameLabel.gameObject);
        PlayerInfoPage info = ui.GetPage("PlayerInfoPage").GetComponent<PlayerInfoPage>();
        // Waits for the profile's data to come from the server.
        Run(() => info.mUserInfo != null);
        Assert.Equal("Veteran", info.name.text);
        Assert.Equal("30", info.level.text);
        Assert.True(info.node1.activeSelf);

        Click(Find(info, "node1/DetailButton"));
        GameObject character = ui.GetPage("CharacterInfoPage");
        // Waits until the character page's Offset is shown, the sign that its data has arrived.
        Run(() => character.transform.Find("Offset").gameObject.activeSelf);
        Assert.Equal("Warrior", character.transform.Find("EquipInfo/OccLabel").GetComponent<UILabel>().text);
        Assert.Equal(info.combat.text, character.transform.Find("EquipInfo/FightValueLabel").GetComponent<UILabel>().text);
        // The warrior's strength on the attribute tab: its class row's 100 and 10 a level, at level 30.
        foreach (TabView tab in character.transform.Find("Tabs").GetComponentsInChildren<TabView>())
            if (tab.TabName.text == Localization.Get("CharacterInfoAttribute")) Click(tab.gameObject);
        // A frame lets the attribute tab fill its labels.
        EngineHost.RunFrame(0.05f);
        var attributes = new System.Collections.Generic.List<string>();
        foreach (UILabel label in character.transform.Find("AttrInfo").GetComponentsInChildren<UILabel>(true)) attributes.Add(label.text);
        // Each attribute's value label follows its name label, so the label after "Strength" holds
        // 100 + 10 × 30 = 400.
        Assert.Equal("400", attributes[attributes.IndexOf("Strength") + 1]);
        ui.ReleaseImmediately();
    }
}
