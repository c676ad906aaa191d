// The team board: a role whose battle room is public posts it (/room/add, one room a role, posted
// again as its members change), others list it by room type and stage (/room/page), check it before
// they join (/room/check: false when it is gone or full) and its owner takes it down (/room/delete).
// A room holds three, a battlefield's its battleMap row's type.
using System.Text.Json.Nodes;

public partial class Game
{
    readonly Dictionary<string, JsonObject> boardRooms = new();
    readonly HashSet<string> fieldResults = new();

    // A role's data for its fight (its class's attributes as the attribute query gives them); null for no role.
    public JsonObject RoleData(string uid)
    {
        if (!roles.TryGetValue(uid, out var role)) return null;
        role.Data["attr"] = ClassAttr(role);
        return role.Data;
    }

    int RoomMax(int type, int gkid) => type == 9 ? (int)Num(Row("battleMap", gkid.ToString())?["type"]) : 3;

    bool RoomStage(int type, int gkid) => type switch
    {
        1 => Row("raid", gkid.ToString()) != null,
        9 => Row("battleMap", gkid.ToString()) != null,
        11 => Row("clubRaidStage", gkid.ToString()) != null,
        _ => true,
    };

    JsonObject RoomAdd(Role role, string room, int type, int gkid, int num)
    {
        if (string.IsNullOrEmpty(room) || !Table("RoomType").Any(r => Num(r!["room_id"]) == type) || !RoomStage(type, gkid)) return Error(801, "RoomError");
        if (num < 1 || num > RoomMax(type, gkid)) return Error(802, "RoomFull");
        boardRooms[role.Uid] = new JsonObject
        {
            ["_id"] = role.Uid, ["room"] = room, ["type"] = type, ["gkid"] = gkid, ["num"] = num, ["time"] = Now,
            ["owner"] = new JsonObject
            {
                ["name"] = role.Data["name"]!.DeepClone(), ["zhiye"] = role.Data["zhiye"]!.DeepClone(), ["lv"] = role.Data["lv"]!.DeepClone(),
                ["vip"] = role.Data["vip"]!.DeepClone(), ["skin"] = role.Data["skin"]?.DeepClone() ?? new JsonArray(),
            },
        };
        return Ok();
    }

    JsonObject RoomPage(int page, int size, string type, string gkid)
    {
        var rows = boardRooms.Values.Where(r => (string.IsNullOrEmpty(type) || r["type"]!.ToString() == type) && (string.IsNullOrEmpty(gkid) || r["gkid"]!.ToString() == gkid))
            .OrderByDescending(r => Num(r["time"])).Skip(page * size).Take(size);
        return Ok(new JsonObject { ["rows"] = new JsonArray(rows.Select(r => r.DeepClone()).ToArray()) });
    }

    JsonObject RoomCheck(string tuid) =>
        Ok(boardRooms.TryGetValue(tuid ?? "", out var r) && Num(r["num"]) < RoomMax((int)Num(r["type"]), (int)Num(r["gkid"])) ? "true" : "false");

    // A battlefield fight's result (/battleField/battleResult), once a role and fight: its battleMap
    // row's honour for a win (the star the client posts) or a loss.
    JsonObject FieldResult(Role role, string key, string logs, JsonObject cache)
    {
        var map = Row("battleMap", (Battle.FightGkid(key, role.Uid) / 100).ToString());
        if (map == null || !fieldResults.Add(key + "|" + role.Uid)) return Error(806, "OpError");
        int honor = (int)Num(map[Num(JsonNode.Parse(logs)?["star"]) > 0 ? "winHonor" : "loseHonor"]);
        role.Data["honor"] = Num(role.Data["honor"]) + honor;
        InfoSet(role, cache, "honor");
        return Ok(honor);
    }
}
