// The chat and friends between two roles against the server stand-in: each role checks in through
// the program's own requests and joins the message center's channel with its cookie; a world line
// said by one reaches the other stamped with its speaker and is listed by /chat/list, a private line
// reaches its one target (and comes back to its speaker) and is listed to them alone; a friend
// request, its acceptance and a removal each reach the other side at once and change both lists; a
// refusal with no id refuses every request.
// The main screen's mini chat shows the latest lines as they arrive. A mail's attachments are taken
// once and the mail deleted; a role signs another's invite code once, which counts for the inviter's
// invitation rewards. A role logged in again elsewhere is told to log out.
using System;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using GameCore;
using NetworkFrame;
using UnityEngine;
using Xunit;
using static Requests;

public class ChatTests : IClassFixture<ServerStandIn>
{
    private readonly ServerStandIn mServer;

    public ChatTests(ServerStandIn server)
    {
        mServer = server;
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    private static (string uid, string cookie, string name, ServerToken token) CheckIn()
    {
        string name = "chat" + Guid.NewGuid().ToString("N").Substring(0, 8);
        Send((uint)NetworkCmd.NC_MSG_PLATFROM_REGISTER, false, "username", name, "password", "secret");
        var token = (ServerToken)Send((uint)NetworkCmd.NC_MSG_PLATFROM_LOGIN, false, "username", name, "password", "secret");
        Send((uint)NetworkCmd.NC_MSG_SERVER_ROLE_LIST, false, "sid", "1", "oid", token.data.oid);
        var created = (CreateMsg)Send((uint)NetworkCmd.NC_MSG_CREATE, false, "oid", token.data.oid, "token", token.data.token, "name", name, "zhiye", "1");
        var checkin = (CheckinMsg)Send((uint)NetworkCmd.NC_MSG_CHECKIN, false, "uid", created.data._id, "oid", token.data.oid, "token", token.data.token);
        return (created.data._id, (string)checkin.data["cookie"], name, token);
    }

    private ClientWebSocket Join(string cookie)
    {
        var ws = new ClientWebSocket();
        ws.ConnectAsync(new Uri(mServer.Url.Replace("http", "ws") + "/socket.io/?EIO=4&transport=websocket"), CancellationToken.None).Wait();
        Receive(ws, "0");
        Say(ws, "40");
        Receive(ws, "40");
        Say(ws, "42[\"login\",{\"token\":\"" + cookie + "\"}]");
        return ws;
    }

    private static void Say(ClientWebSocket ws, string text) => ws.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None).Wait();

    private static string Receive(ClientWebSocket ws, string start)
    {
        var buffer = new byte[65536];
        while (true)
        {
            var got = ws.ReceiveAsync(buffer, new CancellationTokenSource(5000).Token).Result;
            var text = Encoding.UTF8.GetString(buffer, 0, got.Count);
            if (text.StartsWith(start)) return text;
        }
    }

    private string List(string cookie) => new HttpClient().PostAsync(mServer.Url + "/chat/list", new StringContent("%24id=" + cookie)).Result.Content.ReadAsStringAsync().Result;

    // The role logged in again elsewhere: the channel that held it hears AccountLogout (code 203),
    // which the message center answers with the forced relogin.
    [Fact]
    public void ARoleLoggedInElsewhereIsToldToLogOut()
    {
        var a = CheckIn();
        using var wa = Join(a.cookie);
        Thread.Sleep(200);
        Send((uint)NetworkCmd.NC_MSG_CHECKIN, false, "uid", a.uid, "oid", a.token.data.oid, "token", a.token.data.token);
        Assert.Contains("\"code\":203", Receive(wa, "42[\"usrError\""));
    }

    [Fact]
    public void WorldAndPrivateLinesReachTheOtherRole()
    {
        var a = CheckIn();
        var b = CheckIn();
        var c = CheckIn();
        using var wa = Join(a.cookie);
        using var wb = Join(b.cookie);
        Thread.Sleep(300);
        Say(wa, "42[\"chat\",{\"cid\":1,\"type\":0,\"msg\":\"hello world\"}]");
        var world = Receive(wb, "42[\"chat\"");
        Assert.Contains("hello world", world);
        Assert.Contains(a.name, world);
        Assert.Contains("hello world", List(c.cookie));

        Say(wa, "42[\"chat\",{\"cid\":5,\"type\":0,\"msg\":\"just you\",\"tar\":\"" + b.uid + "\"}]");
        Assert.Contains("just you", Receive(wb, "42[\"chat\""));
        Assert.Contains("just you", Receive(wa, "42[\"chat\",{\"cid\":5"));
        Assert.Contains("just you", List(b.cookie));
        Assert.DoesNotContain("just you", List(c.cookie));
    }

    private static FriendSimpleData[] Friends(string cookie) => ((FriendListMsg)Send((uint)NetworkCmd.NC_MSG_GET_FRIEND_LIST, false, "$id", cookie)).data.ToArray();

    [Fact]
    public void AFriendRequestAcceptanceAndRemovalReachTheOtherSide()
    {
        var a = CheckIn();
        var b = CheckIn();
        using var wa = Join(a.cookie);
        using var wb = Join(b.cookie);
        Thread.Sleep(300);
        Assert.Equal(b.uid, ((SearchFriendMsg)Send((uint)NetworkCmd.NC_MSG_SEARCH_FRIEND_BY_NAME, false, "$id", a.cookie, "name", b.name)).data._id);
        Assert.Null(((SearchFriendMsg)Send((uint)NetworkCmd.NC_MSG_SEARCH_FRIEND_BY_NAME, false, "$id", a.cookie, "name", "no" + b.name)).data);

        Send((uint)NetworkCmd.NC_MSG_APLLY_BY_ID, false, "$id", a.cookie, "fid", b.uid);
        Assert.Contains("\"favor\":0", Receive(wb, "42[\"friend\""));
        var asked = Assert.Single(Friends(b.cookie));
        Assert.Equal((a.uid, 0), (asked.uid, asked.favor));

        Send((uint)NetworkCmd.NC_MSG_FRIEND_APPLY_HANDLE, false, "$id", b.cookie, "fid", a.uid, "favor", "1");
        Assert.Contains("\"favor\":1", Receive(wa, "42[\"friend\""));
        Assert.Equal((b.uid, 1), Friends(a.cookie).Select(f => (f.uid, f.favor)).Single());
        Assert.Equal((a.uid, 1), Friends(b.cookie).Select(f => (f.uid, f.favor)).Single());
        Assert.Equal("ApplyNotExist", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_FRIEND_APPLY_HANDLE, true, "$id", b.cookie, "fid", a.uid, "favor", "1")).msg);

        Send((uint)NetworkCmd.NC_MSG_FRIEND_DEL, false, "$id", a.cookie, "fid", b.uid);
        Assert.Contains("\"favor\":2", Receive(wb, "42[\"friend\""));
        Assert.Empty(Friends(a.cookie));
        Assert.Empty(Friends(b.cookie));
    }

    // A room's invitation leaves its time to the server's stamp: the message center writes it out as
    // RoomPage made it, and until it comes back stamped it reads as said now.
    [Fact]
    public void ALineNotStampedYetIsWrittenOutAndReadsAsNow()
    {
        var invitation = new ChatInfo { cid = 2, type = 4, msg = "join", args = "9#1002#1", tar = "1002" };
        Assert.Contains("\"args\":\"9#1002#1\"", ValneLix.JsonMapper.Instance.ToJson(invitation));
        Assert.InRange((ServerTime.Now - invitation.timeVal).TotalSeconds, -1, 1);
    }

    [Fact]
    public void OneRefusalWithNoIdRefusesEveryRequest()
    {
        var a = CheckIn();
        var b = CheckIn();
        var c = CheckIn();
        Send((uint)NetworkCmd.NC_MSG_APLLY_BY_ID, false, "$id", a.cookie, "fid", c.uid);
        Send((uint)NetworkCmd.NC_MSG_APLLY_BY_ID, false, "$id", b.cookie, "fid", c.uid);
        Assert.Equal(2, Friends(c.cookie).Length);
        // FriendPage's one-key refusal
        Send((uint)NetworkCmd.NC_MSG_FRIEND_APPLY_HANDLE, false, "$id", c.cookie, "fid", string.Empty, "favor", "0");
        Assert.Empty(Friends(c.cookie));
    }

    [Fact]
    public void TheMiniChatShowsTheLatestLinesAsTheyArrive()
    {
        UIHandler ui = new UIHandler();
        Single<UIHandler>.Instance = ui;
        ui.ShowControl("MiniChatControl");
        ChatMsgData.Instance.Clear();
        for (int i = 1; i <= 4; i++)
        {
            ChatMsgData.Instance.UpdateChats(new ChatInfo { cid = 1, uid = "u" + i, name = "Role" + i, msg = "line " + i });
        }
        var lines = ui.GetControl("MiniChatControl").GetComponentsInChildren<MiniChatNode>().Select(n => n.chatMsg.text).ToArray();
        Assert.Equal(3, lines.Length);
        Assert.Contains("line 2", lines[0]);
        Assert.Contains("Role4:", lines[2]);
        Assert.EndsWith("line 4", lines[2]);
    }

    [Fact]
    public void AMailsAttachmentsAreTakenOnceAndTheMailDeleted()
    {
        var a = CheckIn();
        var mail = Assert.Single(((MailMsg)Send((uint)NetworkCmd.NC_MSG_MAIL_LIST, false, "$id", a.cookie)).data.rows);
        Assert.Equal(1, ((MailInfoMsg)Send((uint)NetworkCmd.NC_MSG_MAIL_INFO, false, "$id", a.cookie, "id", mail._id)).data.stat);
        var claimed = (AttachmentClaimMsg)Send((uint)NetworkCmd.NC_MSG_GET_ATTACHMENT, false, "$id", a.cookie, "id", mail._id);
        Assert.Equal(20, Convert.ToInt32(claimed.cache.info_add["zb"]));
        Assert.Equal("MailClaimed", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_GET_ATTACHMENT, true, "$id", a.cookie, "id", mail._id)).msg);
        Send((uint)NetworkCmd.NC_MSG_MAIL_DELETE, false, "$id", a.cookie, "id", mail._id);
        Assert.Empty(((MailMsg)Send((uint)NetworkCmd.NC_MSG_MAIL_LIST, false, "$id", a.cookie)).data.rows);
    }

    // The invite page's Facebook view: a row for each inviteRewardFb row, each with its state, and
    // the role's invite count (none: the platform's invitations are not served).
    [Fact]
    public void TheFacebookInviteViewShowsItsRowsAndCount()
    {
        UIHandler ui = MainPageTests.LoadStaticData();
        GameInfo.Cookie = CheckIn().cookie;
        bool rebuilt = false;
        FBInvitePage.Model.instance.Rebuild(() => rebuilt = true);
        for (int i = 0; i < 500 && !rebuilt; i++) EngineHost.RunFrame(0.02f);
        FBInvitePage page = ui.ShowPage<FBInvitePage>();
        var rows = page.GetComponentsInChildren<FBInvitePageScrollViewNode>();
        Assert.Equal(StaticDatar.G.m_inviteRewardFb_list.Count, rows.Length);
        Assert.All(rows, row => Assert.Equal("IN_PROCESS", row.GetComponent<StatusHolder>().Status));
        Assert.Equal("0", page.label_inviteCount.text);
        Assert.False(page.redDot_fbInvite.activeSelf);
        ui.ReleaseImmediately();
    }

    [Fact]
    public void ASignedInviteCodeCountsForTheInvitersRewardOnce()
    {
        var inviter = CheckIn();
        var friend = CheckIn();
        Assert.Equal(0, ((IntMsg)Send((uint)NetworkCmd.NC_MSG_INVITE_SPEED, false, "$id", inviter.cookie, "id", "1")).data);
        Assert.Equal("InviteNotEnough", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_INVITE_SUBMIT, true, "$id", inviter.cookie, "id", "1")).msg);
        Assert.Equal("InviteCodeWrong", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_INVITE_SIGN, true, "$id", friend.cookie, "uid", friend.uid)).msg);
        var signed = (IntMsg)Send((uint)NetworkCmd.NC_MSG_INVITE_SIGN, false, "$id", friend.cookie, "uid", inviter.uid);
        Assert.Equal(inviter.uid, signed.cache.info_set["invite"]);
        Assert.Equal(50, Convert.ToInt32(signed.cache.info_add["zb"]));
        Assert.Equal("InviteSigned", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_INVITE_SIGN, true, "$id", friend.cookie, "uid", inviter.uid)).msg);

        Assert.Equal(1, ((IntMsg)Send((uint)NetworkCmd.NC_MSG_INVITE_SPEED, false, "$id", inviter.cookie, "id", "1")).data);
        Assert.Equal(20, Convert.ToInt32(((IntMsg)Send((uint)NetworkCmd.NC_MSG_INVITE_SUBMIT, false, "$id", inviter.cookie, "id", "1")).cache.info_add["zb"]));
        Assert.Equal("RewardReceived", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_INVITE_SUBMIT, true, "$id", inviter.cookie, "id", "1")).msg);
        Assert.Equal("InviteNotEnough", ((NetMsg)Send((uint)NetworkCmd.NC_MSG_INVITE_SUBMIT, true, "$id", inviter.cookie, "id", "3")).msg);
    }
}
