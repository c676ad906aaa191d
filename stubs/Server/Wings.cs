// The wings (wingList and wingLv rows of the static data): a training pays the cost of the wing's
// level row and adds its inc to the experience, a level reached when the next row's exp is; where
// the next row is of a higher rank the cost is a breakthrough to it. A wing is worn when it is
// open: open 0 always, 1 from the rank param, 2 while the role owns the item param. Each training
// or breakthrough counts as the deed wingLv (the medal task that asks for one).
using System.Text.Json.Nodes;

public partial class Game
{
    // Sets one of the role's values and tells the client through info_set, which the client reads as
    // a whole record: its lists go along empty, which leaves the client's own as they are.
    static void SetValue(Role role, string key, JsonNode value, JsonObject cache)
    {
        role.Data[key] = value;
        var set = (cache["info_set"] ??= new JsonObject()).AsObject();
        foreach (var list in new[] { "talent", "TUse", "PUse", "SPos", "talentPos", "EPos", "RPos", "ambit", "GPos", "skin" }) set[list] ??= new JsonArray();
        set[key] = value.DeepClone();
    }

    JsonObject WingLevelUp(Role role, JsonObject cache)
    {
        var wing = role.Data["wing"]!.DeepClone().AsObject();
        long lv = Num(wing["lv"]), exp = Num(wing["exp"]);
        var now = Row("wingLv", lv.ToString());
        var next = Row("wingLv", (lv + 1).ToString());
        if (now == null || next == null) return Error(1101, "WingMaxLevel");
        var costs = (now["cost"]?.AsArray() ?? new JsonArray()).Select(c => (id: (int)Num(c!["id"]), n: (int)Num(c["num"]))).ToList();
        if (costs.Any(c => Owned(role, c.id) < c.n)) return Error(603, "NotEnoughItem");
        foreach (var c in costs) Spend(role, c.id, c.n, cache);
        if (Num(next["rank"]) > Num(now["rank"]))
        {
            lv++;
            exp = Math.Max(exp, Num(next["exp"]));
        }
        else
        {
            exp += Num(now["inc"]);
            while (next != null && Num(next["rank"]) == Num(now["rank"]) && exp >= Num(next["exp"]))
            {
                lv++;
                next = Row("wingLv", (lv + 1).ToString());
            }
        }
        wing["lv"] = lv;
        wing["exp"] = exp;
        SetValue(role, "wing", wing, cache);
        Count(role, "wingLv", 1, cache);
        return Ok(0, cache);
    }

    JsonObject WingSelect(Role role, string id, JsonObject cache)
    {
        var wing = role.Data["wing"]!.DeepClone().AsObject();
        if (id != "0")
        {
            var row = Row("wingList", id);
            if (row == null) return Error(1102, "WingNotExist");
            long open = Num(row["open"]), param = Num(row["param"]);
            var rank = Num(Row("wingLv", Num(wing["lv"]).ToString())?["rank"]);
            if ((open == 1 && rank < param) || (open == 2 && Owned(role, (int)param) <= 0)) return Error(1103, "WingNotOpen");
        }
        wing["id"] = long.Parse(id);
        SetValue(role, "wing", wing, cache);
        return Ok(null, cache);
    }
}
