// The union point war as its pages read it: each union's points on each UnionPoint (the union's
// "pointWar", a point's id to its points) ranked on the point, the point held by the union with the
// most, and the role's own war standing (its points, win streak and reward claimed). A fight is
// fought over the battle connection: a member alone queues on a point (SINGLE_QUEUE_REQ carrying its
// union) until a member of another union comes; its first report settles it for both sides.
using System.Text.Json.Nodes;

public partial class Game
{
    long WarPoints(JsonObject club, string point) => Num(club["pointWar"]?[point]);

    IEnumerable<JsonObject> PointRanking(string point) =>
        clubs.Values.Where(c => WarPoints(c, point) > 0).OrderByDescending(c => WarPoints(c, point)).ThenBy(c => Num(c["id"]));

    JsonObject PointData(Role role)
    {
        var log = new JsonObject();
        foreach (var point in Table("UnionPoint"))
            if (PointRanking(Num(point!["id"]).ToString()).FirstOrDefault() is JsonObject holder)
                log[Num(point["id"]).ToString()] = ClubRow(holder);
        var war = role.Data["clubArena"]?.DeepClone() ?? new JsonObject { ["point"] = 0, ["streak"] = 0, ["reward"] = 0 };
        return Ok(new JsonObject { ["data"] = war, ["log"] = log });
    }

    // The unions with points on the point, the most first, from place start to place end.
    JsonObject PointSort(string point, int start, int end)
    {
        var rows = PointRanking(point).Select((c, i) => new JsonObject { ["_id"] = Num(c["id"]), ["name"] = c["name"]!.DeepClone(), ["sort"] = i, ["val"] = WarPoints(c, point) });
        return Ok(new JsonObject { ["rows"] = new JsonArray(rows.Skip(Math.Max(start, 0)).Take(end - Math.Max(start, 0) + 1).ToArray()) });
    }

    // Each ended fight's result, settled at its first report: the winning side (stat) and each
    // side's players with their points before (rate) and after (result); and who has reported.
    readonly Dictionary<string, JsonObject> pointFights = new();
    readonly HashSet<string> pointReports = new();

    public long ClubId(string uid) => Num(roles.GetValueOrDefault(uid)?.Data["club"]?["id"]);

    JsonObject War(Role role) => (role.Data["clubArena"] ??= new JsonObject { ["point"] = 0, ["streak"] = 0, ["reward"] = 0 }).AsObject();

    // A win adds the UnionPointAtt row of the streak it makes (the last row past it) to the role's
    // points and its union's on the point; a loss ends the streak.
    JsonObject PointSettle(Role role, bool win, string point)
    {
        var war = War(role);
        long rate = Num(war["point"]);
        war["streak"] = win ? Num(war["streak"]) + 1 : 0;
        var att = Table("UnionPointAtt").LastOrDefault(a => Num(a!["id"]) <= Num(war["streak"]));
        long gain = win ? Num(att?["point"]) : 0;
        war["point"] = rate + gain;
        if (ClubOf(role) is JsonObject club && gain > 0) (club["pointWar"] ??= new JsonObject())[point] = WarPoints(club, point) + gain;
        return new JsonObject { ["uid"] = role.Uid, ["rate"] = rate, ["result"] = rate + gain };
    }

    JsonObject PointReport(Role role, string key, string logs, JsonObject cache)
    {
        var players = Battle.FightSides(key, role.Uid);
        if (players == null || !pointReports.Add(key + "|" + role.Uid)) return Error(806, "OpError");
        if (!pointFights.TryGetValue(key, out var result))
        {
            uint mine = players.First(p => p.playerid == role.Uid).team;
            uint stat = Num(JsonNode.Parse(logs)?["star"]) > 0 ? mine : 1 - mine;
            var team = new JsonArray(new JsonArray(), new JsonArray());
            foreach (var p in players) team[(int)p.team]!.AsArray().Add(PointSettle(roles[p.playerid], p.team == stat, Battle.FightGkid(key, role.Uid).ToString()));
            pointFights[key] = result = new JsonObject { ["stat"] = stat, ["team"] = team };
        }
        return Ok(result.DeepClone(), cache);
    }

    // The point's items to a member of the union that holds it, once (its record's clubArenaReward).
    JsonObject PointDaily(Role role, string id, JsonObject cache)
    {
        var point = Row("UnionPoint", id);
        var record = role.Data["record"]!.AsObject();
        if (point == null || ClubOf(role) == null || PointRanking(id).FirstOrDefault() != ClubOf(role)) return Error(1103, "RewardNotExist");
        if (record["clubArenaReward"]?[id] != null) return Error(1105, "RewardReceived");
        (record["clubArenaReward"] ??= new JsonObject())[id] = 1;
        foreach (var item in point["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(null, cache);
    }

    // The UnionPointAward row that the role's points reach, once.
    JsonObject PointAward(Role role, string id, JsonObject cache)
    {
        var row = Row("UnionPointAward", id);
        var war = War(role);
        if (row == null || Num(war["point"]) < Num(row["id"])) return Error(1103, "RewardNotExist");
        if (Num(war["reward"]) != 0) return Error(1105, "RewardReceived");
        war["reward"] = Num(row["id"]);
        foreach (var item in row["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(null, cache);
    }
}

public partial class Battle
{
    // A point's queue: keyed by the point's id, as a battlefield's by its gkid; a member waits until
    // a member of another union comes, and the two fight one against one.
    bool PointQueue(Stream stream, SingleQueueReq req)
    {
        if (game.Row("UnionPoint", req.gkid.ToString()) == null || game.ClubId(req.player?.playerid ?? "") != req.clubid)
        {
            Tell(stream, SingleQueue + 1, 0, new byte[0]);
            return true;
        }
        Tell(stream, SingleQueue + 1, 2, new byte[0]);
        if (!queues.TryGetValue(req.gkid, out var queue)) queues[req.gkid] = queue = new();
        int at = queue.FindIndex(t => game.ClubId(t.player.playerid) != req.clubid);
        if (at < 0)
        {
            queue.Add((req.player, stream, null));
            return true;
        }
        var foe = queue[at];
        queue.RemoveAt(at);
        var room = new BattleRoom { roomid = ++nextRoom, gkid = req.gkid, init_time = (ulong)Game.Now };
        room.players.AddRange(new[] { foe.player, req.player });
        Form(new() { (foe.player, foe.stream, 0u), (req.player, stream, 1u) }, room);
        return true;
    }

    // The players of an ended fight with their sides, for one of them; null for none.
    public static List<FightPlayer> FightSides(string id, string uid)
    {
        lock (fights) return FightGkid(id, uid) > 0 ? fights[id].players : null;
    }
}
