// The chat: a line said on the message center's channel is stamped with its speaker (uid, name,
// level, class, vip, time) and kept, the latest 200; /chat/list gives the kept lines a role may see
// (a private line (cid 5) only to its speaker and its target).
using System.Text.Json.Nodes;

public partial class Game
{
    readonly List<JsonObject> chats = new();

    public JsonObject Said(string uid, JsonObject line)
    {
        var role = roles[uid];
        line["id"] = Guid.NewGuid().ToString("N");
        line["uid"] = uid;
        line["name"] = role.Data["name"]!.DeepClone();
        line["lv"] = role.Data["lv"]!.DeepClone();
        line["zhiye"] = role.Data["zhiye"]!.DeepClone();
        line["vip"] = role.Data["vip"]!.DeepClone();
        line["time"] = Now.ToString();
        chats.Add(line);
        if (chats.Count > 200) chats.RemoveAt(0);
        return line;
    }

    JsonObject ChatList(Role role) => Ok(new JsonArray(chats.Where(c => (int)Num(c["cid"]) != 5 || (string)c["uid"] == role.Uid || (string)c["tar"] == role.Uid).Select(c => (JsonNode)c.DeepClone()).ToArray()));
}
