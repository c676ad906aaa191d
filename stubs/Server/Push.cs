// The message center's channel: socket.io v5 over a WebSocket (see the client's SocketIOComponent).
// A client that sends `login` with its cookie is bound to its role; Send pushes an event to every
// client of a role.
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;

public static class Push
{
    static readonly List<(WebSocket socket, string uid)> clients = new();

    public static async Task Accept(HttpListenerContext ctx, Game game)
    {
        var ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
        var sid = Guid.NewGuid().ToString("N");
        await SendText(ws, "0{\"sid\":\"" + sid + "\",\"upgrades\":[],\"pingInterval\":25000,\"pingTimeout\":20000,\"maxPayload\":1000000}");
        var entry = (ws, (string)null);
        var buffer = new byte[65536];
        // This stub sends a ping every 25 seconds but ignores the client's pong replies and never
        // closes the socket when none comes, unlike a socket.io server, which drops a client that
        // misses a pong within pingTimeout.
        using var ping = new Timer(_ => _ = SendText(ws, "2"), null, 25000, 25000);
        while (ws.State == WebSocketState.Open)
        {
            var text = new StringBuilder();
            WebSocketReceiveResult result;
            do
            {
                // A program that quits without the close handshake reads as a close.
                try { result = await ws.ReceiveAsync(buffer, CancellationToken.None); }
                catch (WebSocketException) { result = new WebSocketReceiveResult(0, WebSocketMessageType.Close, true); }
                text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
            } while (!result.EndOfMessage);
            if (result.MessageType == WebSocketMessageType.Close) break;
            var frame = text.ToString();
            if (frame == "40")
            {
                await SendText(ws, "40{\"sid\":\"" + sid + "\"}");
            }
            else if (frame.StartsWith("42"))
            {
                var ev = JsonNode.Parse(frame.Substring(2))!.AsArray();
                var name = (string)ev[0]!;
                if (name == "login")
                {
                    string uid;
                    lock (game)
                    {
                        uid = game.UidByCookie((string)ev[1]?["token"]);
                    }
                    if (uid == null)
                    {
                        await SendText(ws, "42" + new JsonArray("usrError", new JsonObject { ["code"] = 203, ["msg"] = "AccountLogout" }).ToJsonString());
                        continue;
                    }
                    lock (clients)
                    {
                        clients.Remove(entry);
                        entry = (ws, uid);
                        clients.Add(entry);
                    }
                }
                else if (name == "chat" && entry.Item2 != null && ev[1] is JsonObject line)
                {
                    // A private line (cid 5) goes to its target and back to its speaker, any other to every player online.
                    lock (game)
                    {
                        line = game.Said(entry.Item2, line);
                    }
                    var to = (int)Game.Num(line["cid"]) == 5 ? new[] { (string)line["tar"], entry.Item2 }.Distinct() : Online();
                    foreach (var uid in to) Send(uid, "chat", line.DeepClone());
                }
            }
            else if (frame == "41")
            {
                break;
            }
        }
        lock (clients)
        {
            clients.Remove(entry);
        }
    }

    static readonly System.Runtime.CompilerServices.ConditionalWeakTable<WebSocket, SemaphoreSlim> sending = new();

    // A WebSocket takes one send at a time.
    static async Task SendText(WebSocket ws, string text)
    {
        var gate = sending.GetValue(ws, _ => new SemaphoreSlim(1));
        await gate.WaitAsync();
        try
        {
            await ws.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
        }
        catch (Exception)
        {
        }
        finally
        {
            gate.Release();
        }
    }

    static string[] Online()
    {
        lock (clients)
        {
            return clients.Select(c => c.uid).Distinct().ToArray();
        }
    }

    public static void Send(string uid, string name, JsonNode data)
    {
        List<WebSocket> targets;
        lock (clients)
        {
            targets = clients.Where(c => c.uid == uid).Select(c => c.socket).ToList();
        }
        string text = "42" + new JsonArray(name, data).ToJsonString();
        foreach (var ws in targets)
        {
            _ = SendText(ws, text);
        }
    }
}
