// The main page's own requests: the lobby's other players (/game/online) and the time sync that
// the client sends on coming back to the foreground (/game/ping), which keeps the role online.
using System.Text.Json.Nodes;

public partial class Game
{
    // Up to size other roles of the role's server, the latest online first.
    JsonObject OnlineList(Role role, int size) =>
        Ok(new JsonArray(roles.Values.Where(r => r != role && r.Sid == role.Sid).OrderByDescending(r => r.Online).Take(size).Select(r => (JsonNode)FriendRow(r)).ToArray()));

    // The client names its cookie "branch" here.
    JsonObject Ping(string cookie)
    {
        var role = roles.Values.FirstOrDefault(r => r.Cookie != null && r.Cookie == cookie);
        if (role == null) return Error(203, "AccountLogout");
        role.Online = Now;
        return Ok();
    }
}
