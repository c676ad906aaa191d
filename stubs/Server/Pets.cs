// The companions (petBase and petRank rows of the static data; a rank row is keyed pet*1000+rank):
// one unlocks when a condition of its row holds (1 another companion's level, 2 vip, 3 the role's
// level) or by paying the item of a type 5 condition; a level costs the rank row's items and
// gbCost gold up to the row's lvlimit and the companion's maxLv; a rank costs the row's first item
// and its gbCost gold, as the companion's page shows and checks them;
// the lineup (PUse) holds unlocked companions only.
using System.Text.Json.Nodes;

public partial class Game
{
    JsonObject PetUnlock(Role role, string id, JsonObject cache)
    {
        var pets = role.Data["pet"]!.AsObject();
        var row = Row("petBase", id);
        if (row == null) return Error(1301, "ValkyrjaNotExist");
        if (pets.ContainsKey(id)) return Error(1302, "already_unlocked");
        var conds = row["unlock"]?.AsArray() ?? new JsonArray();
        bool open = conds.Any(c => Num(c!["type"]) switch
        {
            1 => Num(pets[Num(c["para1"]).ToString()]?["lv"]) >= Num(c["para2"]),
            2 => Num(role.Data["vip"]) >= Num(c["para1"]),
            3 => Num(role.Data["lv"]) >= Num(c["para1"]),
            _ => false,
        });
        var pay = conds.FirstOrDefault(c => Num(c!["type"]) == 5);
        if (!open && (pay == null || !Spend(role, (int)Num(pay["para1"]), (int)Num(pay["para2"]), cache))) return Error(603, "NotEnoughItem");
        pets[id] = new JsonObject { ["lv"] = 1, ["rank"] = 0 };
        SetValue(role, "pet", pets.DeepClone(), cache);
        return Ok("OK", cache);
    }

    // The client takes a level's cost itself as it asks, so the answer carries only the companions.
    JsonObject PetLevelUp(Role role, string id, int num, JsonObject cache)
    {
        var pet = role.Data["pet"]![id]?.AsObject();
        if (pet == null) return Error(1303, "ValkyrjaLocked");
        int done = 0;
        for (; done < num; done++)
        {
            var rank = Row("petRank", (long.Parse(id) * 1000 + Num(pet["rank"])).ToString());
            if (rank == null || Num(pet["lv"]) >= Num(Row("petBase", id)?["maxLv"]) || Num(pet["lv"]) >= Num(rank["lvlimit"])) break;
            var costs = (rank["cost"]?.AsArray() ?? new JsonArray()).Select(c => (id: (int)Num(c!["i"]), n: (int)Num(c["a"]))).Append((id: 10002, n: (int)Num(rank["gbCost"]))).ToList();
            if (costs.Any(c => Owned(role, c.id) < c.n)) break;
            foreach (var c in costs) Spend(role, c.id, c.n, new JsonObject());
            pet["lv"] = Num(pet["lv"]) + 1;
        }
        if (done == 0) return Error(603, "NotEnoughItem");
        SetValue(role, "pet", role.Data["pet"]!.DeepClone(), cache);
        return Ok(done, cache);
    }

    JsonObject PetRankUp(Role role, string id, JsonObject cache)
    {
        var pet = role.Data["pet"]![id]?.AsObject();
        if (pet == null) return Error(1303, "ValkyrjaLocked");
        long key = long.Parse(id) * 1000 + Num(pet["rank"]);
        var rank = Row("petRank", key.ToString());
        if (rank == null || Num(pet["rank"]) >= Num(Row("petBase", id)?["maxRank"]) || Row("petRank", (key + 1).ToString()) == null) return Error(1304, "ValkyrjaReachTopRank");
        var cost = rank["cost"]![0]!;
        if (Owned(role, (int)Num(cost["i"])) < Num(cost["a"]) || Owned(role, 10002) < Num(rank["gbCost"])) return Error(603, "NotEnoughItem");
        Spend(role, (int)Num(cost["i"]), (int)Num(cost["a"]), cache);
        Spend(role, 10002, (int)Num(rank["gbCost"]), cache);
        pet["rank"] = Num(pet["rank"]) + 1;
        SetValue(role, "pet", role.Data["pet"]!.DeepClone(), cache);
        return Ok(1, cache);
    }

    JsonObject PetSet(Role role, string ids, JsonObject cache)
    {
        var lineup = ids.Split(',', StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
        if (lineup.Count > 3 || lineup.Any(i => role.Data["pet"]![i] == null)) return Error(1303, "ValkyrjaLocked");
        var list = new JsonArray(lineup.Select(i => (JsonNode)long.Parse(i)).ToArray());
        SetValue(role, "PUse", list, cache);
        return Ok(list.DeepClone(), cache);
    }
}
