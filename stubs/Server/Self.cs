// The player's own pages: a gift code (seed.json's codes, each a list of {key, num}) is taken once a
// role and grants its items and titles; a head frame (/skin/frame, HeadFrame rows) or a title
// (/title/select, the role's title list of expiry times, 0 for ever) is worn only when owned.
using System.Text.Json.Nodes;

public partial class Game
{
    readonly Dictionary<string, HashSet<string>> usedCodes = new();

    JsonObject RewardCode(Role role, string key, JsonObject cache)
    {
        var items = seed["codes"]?[key]?.AsArray();
        if (items == null) return Error(1901, "CodeNotExist");
        if (!(usedCodes.TryGetValue(role.Uid, out var used) ? used : usedCodes[role.Uid] = new()).Add(key)) return Error(1902, "CodeUsed");
        foreach (var item in items)
        {
            if (Row("NTitle", Num(item!["key"]).ToString()) is { } title)
            {
                // A title granted is the role's for ever (0).
                role.Data["title"]![Num(title["id"]).ToString()] = 0;
                (cache["title_set"] ??= new JsonObject()).AsObject()[Num(title["id"]).ToString()] = 0;
            }
            else Grant(role, (int)Num(item["key"]), (int)Num(item["num"]), cache);
        }
        return Ok(null, cache);
    }

    // A frame is owned when its id is 0 or the role's count of its achievement (keyed as the client
    // keys it: uid-type-key...) has reached the row's target.
    JsonObject HeadFrame(Role role, string id)
    {
        var row = Row("HeadFrame", id);
        if (row == null) return Error(1903, "HeadFrameNotExist");
        var key = string.Join("-", new[] { role.Uid, Num(row["achieve"]).ToString() }.Concat((row["key"]?.AsArray() ?? new JsonArray()).Where(k => Num(k) > 0).Select(k => Num(k).ToString())));
        if (Num(row["id"]) != 0 && Num(role.Data["achieve"]?[key]) < Num(row["tar"])) return Error(1904, "HeadFrameLocked");
        role.Data["skin"] = new JsonArray(Num(row["id"]));
        return Ok(role.Data["skin"]!.DeepClone());
    }

    // pos 0 is the title shown, pos 1 the title whose attributes count; id 0 takes it off.
    JsonObject TitleSelect(Role role, string id, string pos)
    {
        var expire = role.Data["title"]?[id];
        if (id != "0" && (expire == null || (Num(expire) != 0 && Num(expire) < Now))) return Error(1905, "TitleNotOwned");
        var use = role.Data["TUse"]!.AsArray();
        use[pos == "1" ? 1 : 0] = long.Parse(id);
        return Ok(use.DeepClone());
    }
}
