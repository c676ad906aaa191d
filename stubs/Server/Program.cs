// Stand-in for the game server: a console program on 127.0.0.1 at the port it is given
// (`dotnet run --project stubs/Server -- <port>`). One HTTP port serves the login and game requests
// (form fields in, JSON replies out), the files of its data/ folder and the version file, and the
// socket.io channel of the message center; a second, free TCP port takes the battle connection.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
var dataDir = Path.Combine(AppContext.BaseDirectory, "data");
var game = new Game(dataDir, $"127.0.0.1:{port}");
var battle = new Battle(game);
game.BattleAddress = $"127.0.0.1:{battle.Start()}";

var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"server stand-in on http://127.0.0.1:{port}/ (battle on {game.BattleAddress})");
while (true)
{
    var ctx = listener.GetContext();
    _ = Task.Run(() => Serve(ctx));
}

void Serve(HttpListenerContext ctx)
{
    try
    {
        var path = ctx.Request.Url!.AbsolutePath;
        if (path.StartsWith("/socket.io/") && ctx.Request.IsWebSocketRequest)
        {
            Push.Accept(ctx, game).Wait();
            return;
        }
        byte[] body;
        if (ctx.Request.HttpMethod == "GET")
        {
            body = game.File(path);
            if (body == null)
            {
                ctx.Response.StatusCode = 404;
                ctx.Response.Close();
                return;
            }
        }
        else
        {
            string form = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            var fields = new Dictionary<string, string>();
            foreach (var pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = pair.Split('=', 2);
                fields[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
            }
            JsonObject reply;
            lock (game)
            {
                reply = game.Handle(path, fields);
            }
            body = Encoding.UTF8.GetBytes(reply.ToJsonString());
            ctx.Response.ContentType = "application/json";
        }
        ctx.Response.OutputStream.Write(body);
        ctx.Response.Close();
    }
    catch (Exception e)
    {
        Console.Error.WriteLine(e);
        try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch { }
    }
}
