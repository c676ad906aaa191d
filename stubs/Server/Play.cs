// The game requests of a checked-in role.
using System.Text.Json.Nodes;

public partial class Game
{
    public string UidByCookie(string cookie) => roles.Values.FirstOrDefault(r => r.Cookie != null && r.Cookie == cookie)?.Uid;

    JsonObject Play(Role role, string path, Func<string, string> arg)
    {
        switch (path)
        {
            case "/user/setting":
                role.Data["setting"] = JsonNode.Parse(arg("setting") is { Length: > 0 } s ? s : "{}");
                return Ok();
        }
        return Ok();
    }
}
