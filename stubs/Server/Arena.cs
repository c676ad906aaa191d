// The arena, the ladder, the offline duels and the rankings. A ranking (/data/sort) lists the roles
// of the player's server by the role value its key names (userlv the level, userap the power, cjb
// the achievement points), highest first; sort is a 0-based place, the reply's sort the player's own.
using System.Text.Json.Nodes;

public partial class Game
{
    static readonly Dictionary<string, string> sortValues = new() { ["userlv"] = "lv", ["userap"] = "ap", ["cjb"] = "cjb" };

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
        var value = sortValues.GetValueOrDefault(key, key);
        var sorted = ServerRoles(role).OrderByDescending(r => Num(r.Data[value])).ToList();
        var rows = new JsonArray();
        for (int i = Math.Max(start, 0); i <= end && i < sorted.Count; i++) rows.Add(Challenger(sorted[i], i, Num(sorted[i].Data[value])));
        return Ok(new JsonObject { ["sort"] = sorted.IndexOf(role), ["rows"] = rows });
    }
}
