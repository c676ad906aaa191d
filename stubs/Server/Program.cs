// Stand-in for the game server: a console program on 127.0.0.1 at the port it is given.
using System.Net;

var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"server stand-in on http://127.0.0.1:{port}/");
while (true)
{
    var ctx = listener.GetContext();
    ctx.Response.StatusCode = 404;
    ctx.Response.Close();
}
