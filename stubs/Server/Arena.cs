// The arena, the ladder, the offline duels and the rankings. A ranking (/data/sort) lists the roles
// of the player's server by the role value its key names (userlv the level, userap the power, cjb
// the achievement points, arena1 and arena3 the arena scores), highest first; sort is a 0-based
// place, the reply's sort the player's own. A role's arena state is its record.arena: B11 and B33
// {rank, score} (the score kept ten times the one shown, rank 0 until it has fought), the reward
// boxes (num, reward) counted from time.
using System.Text.Json.Nodes;

public partial class Game
{
    static readonly Dictionary<string, Func<Role, long>> sortValues = new()
    {
        ["userlv"] = r => Num(r.Data["lv"]), ["userap"] = r => Num(r.Data["ap"]), ["cjb"] = r => Num(r.Data["cjb"]),
        ["arena1"] = r => Num(ArenaRecord(r)["B11"]!["score"]), ["arena3"] = r => Num(ArenaRecord(r)["B33"]!["score"]),
    };

    static JsonObject ArenaRecord(Role role)
    {
        var record = role.Data["record"]!.AsObject();
        return (record["arena"] ??= new JsonObject
        {
            ["B11"] = new JsonObject { ["rank"] = 0, ["score"] = 0 }, ["B33"] = new JsonObject { ["rank"] = 0, ["score"] = 0 },
            ["num"] = 0, ["reward"] = 0, ["time"] = Now,
        }).AsObject();
    }

    // The role's record with its place: 1 + the roles of its server with a higher score, once it has fought.
    JsonObject ArenaData(Role role)
    {
        var b11 = ArenaRecord(role)["B11"]!;
        if (Num(b11["rank"]) > 0) b11["rank"] = 1 + ServerRoles(role).Count(r => Num(ArenaRecord(r)["B11"]!["score"]) > Num(b11["score"]));
        return Ok(ArenaRecord(role).DeepClone());
    }

    // A fight against an arena robot of the role's own score (the client builds it from that score):
    // the client's star says who won; a win takes ArenaScoreStep points (shown scale) and a loss gives
    // them up, never below 0. The report's lines are the role and the robot, rate before, result after.
    const int ArenaScoreStep = 16;

    JsonObject ArenaRobot(Role role, string logs)
    {
        bool win = Num(JsonNode.Parse(logs)?["star"]) > 0;
        var b11 = ArenaRecord(role)["B11"]!;
        long rate = Num(b11["score"]) / 10, result = Math.Max(0, rate + (win ? ArenaScoreStep : -ArenaScoreStep));
        b11["score"] = result * 10;
        b11["rank"] = 1;
        var robot = rate + rate - result;
        return Ok(new JsonObject
        {
            ["stat"] = win ? 0 : 1,
            ["team"] = new JsonArray(
                new JsonArray(new JsonObject { ["uid"] = role.Uid, ["rate"] = rate, ["result"] = result }),
                new JsonArray(new JsonObject { ["uid"] = "robot", ["rate"] = rate, ["result"] = robot })),
        });
    }

    IEnumerable<Role> ServerRoles(Role role) => roles.Values.Where(r => r.Sid == role.Sid);

    // What the lists show of a role (ChallengerInfo).
    JsonObject Challenger(Role role, int sort, long val) => new JsonObject
    {
        ["uid"] = role.Uid, ["name"] = role.Data["name"]!.DeepClone(), ["zhiye"] = role.Data["zhiye"]!.DeepClone(),
        ["lv"] = role.Data["lv"]!.DeepClone(), ["vip"] = role.Data["vip"]!.DeepClone(), ["ap"] = Num(role.Data["ap"]),
        ["sort"] = sort, ["val"] = val, ["skin"] = role.Data["skin"]?.DeepClone(), ["club"] = role.Data["club"]?["name"]?.DeepClone(),
        ["wing"] = role.Data["wing"]?.DeepClone(), ["EPos"] = role.Data["EPos"]?.DeepClone(),
    };

    JsonObject Ranking(Role role, string key, int start, int end)
    {
        var value = sortValues[key];
        var sorted = ServerRoles(role).OrderByDescending(value).ToList();
        var rows = new JsonArray();
        for (int i = Math.Max(start, 0); i <= end && i < sorted.Count; i++) rows.Add(Challenger(sorted[i], i, value(sorted[i])));
        return Ok(new JsonObject { ["sort"] = sorted.IndexOf(role), ["rows"] = rows });
    }
}
