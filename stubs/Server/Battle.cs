// The battle connection (SockertMgr): a TCP port of its own, chosen free at start and named as the
// servers' pve_queue and pvp_queue.
using System.Net;
using System.Net.Sockets;

public partial class Battle
{
    readonly Game game;

    public Battle(Game game)
    {
        this.game = game;
    }

    public int Start()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(client));
            }
        });
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }
}
