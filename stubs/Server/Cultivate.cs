// The role's cultivation: elements, skills, talents, ambit and runes, raised from their rows of the
// static data and paid from the role's goods.
using System.Text.Json.Nodes;

public partial class Game
{
    // An element's next level is its NElement row zhiye * 10000 + eid * 100 + level: it opens at the
    // row's role level (ulv) and costs its sub; the answer is the levels gained.
    JsonObject ElementLevel(Role role, string eid, JsonObject cache)
    {
        var element = (role.Data["element"] ??= new JsonObject()).AsObject();
        var lv = Num(element[eid]);
        var row = Row("NElement", (Num(role.Data["zhiye"]) * 10000 + long.Parse(eid) * 100 + lv + 1).ToString());
        if (row == null) return Error(1001, "ElementReachMaxLv");
        if (Num(role.Data["lv"]) < Num(row["ulv"])) return Error(1002, "ElementLevelLimit");
        if (!Spend(role, (int)Num(row["sub"]!["id"]), (int)Num(row["sub"]!["num"]), cache)) return Error(603, "NotEnoughItem");
        element[eid] = lv + 1;
        return Ok(1, cache);
    }

    // The lists that the client's info_set always reads, with the role's values of the keys changed.
    void InfoSet(Role role, JsonObject cache, params string[] keys)
    {
        var set = new JsonObject();
        foreach (var key in new[] { "talent", "TUse", "PUse", "SPos", "talentPos", "EPos", "RPos", "ambit", "GPos", "skin" }.Concat(keys).Distinct())
        {
            set[key] = role.Data[key]?.DeepClone() ?? new JsonArray();
        }
        cache["info_set"] = set;
    }

    // The skill points the role has spent: the points of each level above 1 of each position
    // (NSkillLv pos * 1000 + level); it has jnd, at most SkillMaxPoint.
    long SkillPointsLeft(Role role)
    {
        var levels = role.Data["SPos"]!.AsArray();
        long spent = 0;
        for (int pos = 1; pos < levels.Count; pos++)
        {
            for (long lv = 2; lv <= Num(levels[pos]); lv++) spent += Num(Row("NSkillLv", (pos * 1000 + lv).ToString())?["item"]?["num"]);
        }
        return Math.Min(Num(role.Data["jnd"]), Num(Row("base", "SkillMaxPoint")?["val"])) - spent;
    }

    // Raises the skill at a bar position num levels, each the next NSkillLv row: open at its ulv,
    // paid with its skill points and gb gold.
    JsonObject SkillLevel(Role role, int pos, int num, JsonObject cache)
    {
        var levels = role.Data["SPos"]!.AsArray();
        var place = Table("NSkillPos").FirstOrDefault(r => Num(r!["zhiye"]) == Num(role.Data["zhiye"]) && Num(r["pos"]) == pos);
        if (pos < 1 || pos >= levels.Count || place == null) return Error(1101, "SkillNotExist");
        int raised = 0;
        JsonObject refusal = null;
        for (; raised < Math.Max(1, num); raised++)
        {
            var row = Row("NSkillLv", (pos * 1000 + Num(levels[pos]) + 1).ToString());
            if (row == null) refusal = Error(1102, "SkillMaxLvLimit");
            else if (Num(role.Data["lv"]) < Math.Max(Num(row["ulv"]), Num(place["ulv"]))) refusal = Error(1103, "SkillLvLimit");
            else if (SkillPointsLeft(role) < Num(row["item"]!["num"]) || !Spend(role, 10002, (int)Num(row["gb"]), cache)) refusal = Error(603, "NotEnoughItem");
            if (refusal != null) break;
            levels[pos] = Num(levels[pos]) + 1;
        }
        if (raised == 0) return refusal;
        InfoSet(role, cache);
        return Ok(Num(levels[pos]), cache);
    }

    // Puts a skill's fuwen (NSkillFw row) on it, once the skill has the row's level.
    JsonObject SkillFuwen(Role role, string id, JsonObject cache)
    {
        var row = Row("NSkillFw", id);
        if (row == null) return Error(1104, "SkillNotExist");
        var place = Row("NSkillPos", Num(row["skill"]!["id"]).ToString());
        var levels = role.Data["SPos"]!.AsArray();
        if (place == null || Num(place["zhiye"]) != Num(role.Data["zhiye"])) return Error(1104, "SkillNotExist");
        if (Num(place["pos"]) >= levels.Count || Num(levels[(int)Num(place["pos"])]) < Num(row["skill"]!["lv"])) return Error(1103, "SkillLvLimit");
        (role.Data["skill"] ??= new JsonObject()).AsObject()[Num(row["skill"]!["id"]).ToString()] = long.Parse(id);
        InfoSet(role, cache, "skill");
        return Ok("ok", cache);
    }

    // Gives back every skill point for SkillResetSub diamonds: each position back to level 1, each
    // skill to its first fuwen.
    JsonObject SkillReset(Role role, JsonObject cache)
    {
        if (!Spend(role, 10001, (int)Num(Row("base", "SkillResetSub")?["val"]), cache)) return Error(603, "NotEnoughItem");
        var levels = role.Data["SPos"]!.AsArray();
        for (int pos = 1; pos < levels.Count; pos++) levels[pos] = 1;
        role.Data["skill"] = new JsonObject();
        InfoSet(role, cache);
        return Ok(null, cache);
    }

    // The class's talent group at pos (NTalentPos), open from its ulv.
    JsonNode TalentGroup(Role role, string pos) => Table("NTalentPos").FirstOrDefault(r => Num(r!["zhiye"]) == Num(role.Data["zhiye"]) && Num(r["pos"]).ToString() == pos && Num(role.Data["lv"]) >= Num(r["ulv"]));

    // Chooses one of an activated group's talents for TalentSub gold; the answer is the role's talents.
    JsonObject TalentSelect(Role role, string id, string pos, JsonObject cache)
    {
        var group = TalentGroup(role, pos);
        var talents = role.Data["talent"]!.AsArray();
        if (group == null || !role.Data["talentPos"]!.AsArray().Any(p => Num(p).ToString() == pos) || int.Parse(pos) >= talents.Count) return Error(1201, "TalentActiveHint");
        if (!group["skill"]!.AsArray().Any(t => Num(t).ToString() == id)) return Error(1202, "TalentNoTalent");
        if (!Spend(role, 10002, (int)Num(Row("base", "TalentSub")?["val"]), cache)) return Error(603, "NotEnoughItem");
        talents[int.Parse(pos)] = long.Parse(id);
        return Ok(talents.DeepClone(), cache);
    }

    // Activates an open talent group as its fight (the row's battle stage) begins.
    JsonObject TalentStart(Role role, string pos, JsonObject cache)
    {
        var active = role.Data["talentPos"]!.AsArray();
        if (TalentGroup(role, pos) == null || active.Any(p => Num(p).ToString() == pos)) return Error(1201, "TalentActiveHint");
        active.Add(long.Parse(pos));
        InfoSet(role, cache);
        return Ok(null, cache);
    }

    // Puts a rune of the bag (ekey) in a rune slot (RPos) of its type that the role's level has
    // opened (runeOpen), the slot's rune going back to the bag; without ekey the slot is emptied.
    JsonObject RuneEquip(Role role, string key, string pos, JsonObject cache)
    {
        var slots = role.Data["RPos"]!.AsArray();
        var bag = role.Data["rune"]!.AsObject();
        var open = Row("runeOpen", pos);
        if (open == null || int.Parse(pos) >= slots.Count || Num(role.Data["lv"]) < Num(open["lv"])) return Error(1301, "RuneSlotLocked");
        var rune = key.Length > 0 ? bag[key]?.AsObject() : null;
        if (key.Length > 0 && (rune == null || Num(Row("runeList", Num(rune["id"]).ToString())?["type"]) != Num(open["type"]))) return Error(1302, "RuneNotExist");
        if (key.Length == 0 && slots[int.Parse(pos)] == null) return Error(1302, "RuneNotExist");
        if (slots[int.Parse(pos)] is JsonObject old) bag[(string)old["key"]!] = old.DeepClone();
        if (rune != null) bag.Remove(key);
        slots[int.Parse(pos)] = rune;
        return Ok(null, cache);
    }

    // Raises a rune of the bag or of a slot one level: runeRankUp row of its level costs its items
    // and gbCost gold; the answer is the rune.
    JsonObject RuneRankUp(Role role, string key, JsonObject cache)
    {
        var rune = (role.Data["rune"]![key] ?? role.Data["RPos"]!.AsArray().FirstOrDefault(r => r != null && (string)r["key"]! == key))?.AsObject();
        if (rune == null) return Error(1302, "RuneNotExist");
        var row = Row("runeRankUp", Num(rune["lv"]).ToString());
        if (row == null) return Error(1303, "RuneReachLimitLv");
        var costs = (row["cost"]?.AsArray() ?? new JsonArray()).Select(c => (id: (int)Num(c!["i"]), n: (int)Num(c["a"]))).Append((id: 10002, n: (int)Num(row["gbCost"]))).ToList();
        if (costs.Any(c => Owned(role, c.id) < c.n)) return Error(603, "NotEnoughItem");
        foreach (var c in costs) Spend(role, c.id, c.n, cache);
        rune["lv"] = Num(rune["lv"]) + 1;
        return Ok(rune.DeepClone(), cache);
    }

    // Fills the ambit's blessing (ambit: floor, blessing) with num of the AmbitExp item, each worth
    // its points, up to the floor's NAmbit exp; the answer is the ambit.
    JsonObject AmbitZhufu(Role role, int num, JsonObject cache)
    {
        var ambit = role.Data["ambit"]!.AsArray();
        var row = Row("NAmbit", Num(ambit[0]).ToString());
        var blessing = ((string)Row("base", "AmbitExp")!["val"]!).Split('&').Select(int.Parse).ToArray();
        if (row == null || Row("NAmbit", (Num(ambit[0]) + 1).ToString()) == null) return Error(1401, "AmbitTopFloor");
        if (num < 1 || !Spend(role, blessing[0], num, cache)) return Error(603, "NotEnoughItem");
        ambit[1] = Math.Min(Num(row["exp"]), Num(ambit[1]) + num * blessing[1]);
        InfoSet(role, cache);
        return Ok(ambit.DeepClone(), cache);
    }

    // Breaks through a floor whose blessing is full, from its row's role level: the next floor,
    // its blessing empty, as the floor's fight (the row's battle stage) begins.
    JsonObject AmbitStart(Role role, JsonObject cache)
    {
        var ambit = role.Data["ambit"]!.AsArray();
        var row = Row("NAmbit", Num(ambit[0]).ToString());
        if (row == null || Row("NAmbit", (Num(ambit[0]) + 1).ToString()) == null) return Error(1401, "AmbitTopFloor");
        if (Num(ambit[1]) < Num(row["exp"])) return Error(603, "NotEnoughItem");
        if (Num(role.Data["lv"]) < Num(row["ulv"])) return Error(1402, "LevelLimit");
        ambit[0] = Num(ambit[0]) + 1;
        ambit[1] = 0;
        InfoSet(role, cache);
        return Ok(null, cache);
    }
}
