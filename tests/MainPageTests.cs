// The main page's own requests against the server stand-in: the announcements that AnnouncePage
// lists come from the server's news rows.
using System.Diagnostics;
using NetworkFrame;
using UnityEngine;
using Xunit;

public class MainPageTests : IClassFixture<ServerStandIn>
{
    public MainPageTests(ServerStandIn server)
    {
        NetworkInitializer.LoginURL = server.Url;
        NetworkInitializer.GameURL = server.Url;
    }

    [Fact]
    public void TheAnnouncementsAreTheServersNewsRows()
    {
        object reply = null;
        var args = new NetworkArgument();
        args.AddParam("$id", "");
        NetworkHandler.Instance.Request(101006, args, (id, msg) => reply = msg);
        var clock = Stopwatch.StartNew();
        while (reply == null && clock.Elapsed.TotalSeconds < 10)
        {
            EngineHost.RunFrame(0.02f);
        }
        var news = Assert.IsType<AnnounceData>(reply);
        Assert.Equal(new[] { "Welcome", "Mail rewards" }, news.data.ConvertAll(n => n.name));
        Assert.Equal("MailPage", news.data[1].jumpTarget);
    }
}
