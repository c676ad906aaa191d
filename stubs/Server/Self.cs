// The player's own pages: a gift code (seed.json's codes, each a list of {key, num}) is taken once a
// role and grants its items; a head frame (/skin/frame) or a title (/title/select) is worn only
// when the role owns it.
using System.Text.Json.Nodes;

public partial class Game
{
    readonly Dictionary<string, HashSet<string>> usedCodes = new();

    JsonObject RewardCode(Role role, string key, JsonObject cache)
    {
        var items = seed["codes"]?[key]?.AsArray();
        if (items == null) return Error(1901, "CodeNotExist");
        if (!(usedCodes.TryGetValue(role.Uid, out var used) ? used : usedCodes[role.Uid] = new()).Add(key)) return Error(1902, "CodeUsed");
        foreach (var item in items) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(null, cache);
    }
}
