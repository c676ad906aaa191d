// The equipment requests: the role's bag (equip, by key) and its worn slots (EPos, one a part, by
// the equipList row's armorL).
using System.Text.Json.Nodes;

public partial class Game
{
    // Wears a bag piece in its part's slot (the piece worn there goes back to the bag; with exchange
    // the two swap levels, the new one's at most its lvLimit), or takes off the piece worn in the
    // part that ekey names. The client moves the pieces itself; the cache carries changed levels.
    JsonObject Wear(Role role, string key, bool exchange, JsonObject cache)
    {
        var bag = role.Data["equip"]!.AsObject();
        var slots = role.Data["EPos"]!.AsArray();
        if (bag[key] is JsonObject equip)
        {
            int part = (int)Num(Row("equipList", Num(equip["id"]).ToString())?["armorL"]);
            while (slots.Count <= part) slots.Add(null);
            var worn = slots[part]?.AsObject();
            slots[part] = null;
            bag.Remove(key);
            slots[part] = equip;
            if (worn == null) return Ok(null, cache);
            bag[(string)worn["key"]!] = worn;
            if (exchange)
            {
                var lv = Num(equip["lv"]);
                equip["lv"] = Math.Min(Num(worn["lv"]), Num(Row("equipList", Num(equip["id"]).ToString())?["lvLimit"]));
                worn["lv"] = lv;
                cache["EPos_set"] = new JsonObject { [part.ToString()] = equip.DeepClone() };
                cache["equip_set"] = new JsonObject { [(string)worn["key"]!] = worn.DeepClone() };
            }
            return Ok(null, cache);
        }
        if (!int.TryParse(key, out int at) || at >= slots.Count || slots[at] is not JsonObject off) return Error(601, "EquipNotExist");
        slots[at] = null;
        bag[(string)off["key"]!] = off;
        return Ok(null, cache);
    }

    // A piece of the role, in the bag or worn, with the cache key and name that change it.
    (JsonObject equip, string cacheKey, string name) Piece(Role role, string key)
    {
        if (role.Data["equip"]![key] is JsonObject inBag) return (inBag, "equip_set", key);
        var slots = role.Data["EPos"]!.AsArray();
        int at = slots.ToList().FindIndex(e => e is JsonObject o && (string)o["key"]! == key);
        return at < 0 ? (null, null, null) : (slots[at]!.AsObject(), "EPos_set", at.ToString());
    }

    // Evolves a piece into its equipList row's evolve.id: pays the row's costs and its ecost.a
    // same-name pieces (cekey, from the bag), then succeeds at rate percent. The reply is the piece.
    JsonObject Evolve(Role role, string key, string consumed, JsonObject cache)
    {
        var (equip, cacheKey, name) = Piece(role, key);
        if (equip == null) return Error(601, "EquipNotExist");
        var evolve = Row("equipList", Num(equip["id"]).ToString())?["evolve"] as JsonObject;
        if (evolve == null) return Error(605, "EquipCantEvolve");
        var costs = (evolve["cost"]?.AsArray() ?? new JsonArray()).Select(c => (id: (int)Num(c!["i"]), n: (int)Num(c["a"]))).ToList();
        var bag = role.Data["equip"]!.AsObject();
        var eat = consumed.Split(',', StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
        var ecost = evolve["ecost"];
        if (eat.Count < Num(ecost?["a"]) || eat.Any(k => k == key || bag[k] is not JsonObject e || Num(e["id"]) != Num(ecost!["i"]))) return Error(603, "NotEnoughItem");
        if (costs.Any(c => Owned(role, c.id) < c.n)) return Error(603, "NotEnoughItem");
        foreach (var c in costs) Spend(role, c.id, c.n, cache);
        foreach (var k in eat.Take((int)Num(ecost?["a"]))) bag.Remove(k);
        if (Num(ecost?["a"]) > 0) cache["equip_del"] = new JsonArray(eat.Take((int)Num(ecost?["a"])).Select(k => (JsonNode)k).ToArray());
        if (random.Next(100) < Num(evolve["rate"])) equip["id"] = Num(evolve["id"]);
        cache[cacheKey] = new JsonObject { [name] = equip.DeepClone() };
        return Ok(equip.DeepClone(), cache);
    }

    // Hands the level of the piece sekey on to the piece tekey of the same part and a lower level,
    // for the equipInherit row 1's cost; the source is left at level 0.
    JsonObject Inherit(Role role, string sourceKey, string targetKey, JsonObject cache)
    {
        var (source, sourceCache, sourceName) = Piece(role, sourceKey);
        var (target, targetCache, targetName) = Piece(role, targetKey);
        if (source == null || target == null || source == target) return Error(601, "EquipNotExist");
        var part = (JsonObject e) => Num(Row("equipList", Num(e["id"]).ToString())?["armorL"]);
        if (part(source) != part(target) || Num(source["lv"]) <= Num(target["lv"])) return Error(611, "EquipCantInherit");
        var costs = (Row("equipInherit", "1")?["cost"]?.AsArray() ?? new JsonArray()).Select(c => (id: (int)Num(c!["i"]), n: (int)Num(c["a"]))).ToList();
        if (costs.Any(c => Owned(role, c.id) < c.n)) return Error(603, "NotEnoughItem");
        foreach (var c in costs) Spend(role, c.id, c.n, cache);
        target["lv"] = Num(source["lv"]);
        source["lv"] = 0;
        ((cache[sourceCache] ??= new JsonObject()).AsObject())[sourceName] = source.DeepClone();
        ((cache[targetCache] ??= new JsonObject()).AsObject())[targetName] = target.DeepClone();
        return Ok(null, cache);
    }

    // A piece's random attribute (RandAttr[0], an attrSet id), by wid: 0 draws a new one from the
    // equipList row's randAttr for the randAttr row of its quality (items and gold growing with
    // record.randAttr, the gold by the equipGbCost bracket of its equipLv) and keeps it pending;
    // 1 puts the pending one in place of the piece's, 2 drops it, 3 answers it.
    JsonObject RandAttr(Role role, string key, string wid, JsonObject cache)
    {
        var pending = role.Data["randAttrLast"] as JsonObject;
        if (wid == "3") return Ok(pending?.DeepClone(), cache);
        if (wid == "2")
        {
            role.Data.Remove("randAttrLast");
            return Ok(null, cache);
        }
        var (equip, cacheKey, name) = Piece(role, key);
        if (equip == null || equip["RandAttr"] is not JsonArray attrs || attrs.Count == 0) return Error(601, "EquipNotExist");
        if (wid == "1")
        {
            if (pending == null || (string)pending["equipId"]! != key) return Error(612, "RandAttrNotExist");
            attrs[0] = Num(pending["attrId"]);
            role.Data.Remove("randAttrLast");
            cache[cacheKey] = new JsonObject { [name] = equip.DeepClone() };
            return Ok(null, cache);
        }
        var info = Row("equipList", Num(equip["id"]).ToString())!;
        var row = Row("randAttr", Num(info["quality"]).ToString());
        if (row == null) return Error(601, "EquipNotExist");
        var record = role.Data["record"]!.AsObject();
        long times = Num(record["randAttr"]);
        long Grow(JsonNode c) => Math.Min(Num(c["init"]) + Num(c["inc"]) * times, Num(c["max"]));
        var bracket = Table("equipGbCost").LastOrDefault(r => Num(r!["id"]) <= Num(info["equipLv"])) ?? Table("equipGbCost").FirstOrDefault();
        var costs = row["cost"]!.AsArray().Select(c => (id: (int)Num(c!["item"]), n: (int)Grow(c))).ToList();
        costs.Add((10002, (int)(Grow(row["gbCost"]!) * Num(bracket?["randAttr"] ?? 100) / 100)));
        if (costs.Any(c => Owned(role, c.id) < c.n)) return Error(603, "NotEnoughItem");
        foreach (var c in costs) Spend(role, c.id, c.n, cache);
        record["randAttr"] = times + 1;
        ((cache["record"] ??= new JsonObject()).AsObject())["randAttr"] = 1;
        var pool = info["randAttr"]!.AsArray();
        var drawn = new JsonObject { ["equipId"] = key, ["attrId"] = Num(pool[random.Next(pool.Count)]) };
        role.Data["randAttrLast"] = drawn;
        return Ok(drawn.DeepClone(), cache);
    }

    // Powers a piece up num times (jg), each an equipJG row still open, for the gbCost of the row
    // of its jg by the equipGbCost bracket of its equipLv (jg percent) for each.
    JsonObject PowerUp(Role role, string key, int num, JsonObject cache)
    {
        var (equip, cacheKey, name) = Piece(role, key);
        if (equip == null) return Error(601, "EquipNotExist");
        long jg = Num(equip["jg"]);
        if (Enumerable.Range(0, num).Any(i => Row("equipJG", (jg + i).ToString()) == null)) return Error(613, "EquipMaxPowerUp");
        var info = Row("equipList", Num(equip["id"]).ToString());
        var bracket = Table("equipGbCost").LastOrDefault(r => Num(r!["id"]) <= Num(info?["equipLv"])) ?? Table("equipGbCost").FirstOrDefault();
        if (!Spend(role, 10002, (int)(Num(Row("equipJG", jg.ToString())!["gbCost"]) * Num(bracket?["jg"] ?? 100) / 100) * num, cache)) return Error(603, "NotEnoughItem");
        equip["jg"] = jg + num;
        cache[cacheKey] = new JsonObject { [name] = equip.DeepClone() };
        return Ok(null, cache);
    }
}
