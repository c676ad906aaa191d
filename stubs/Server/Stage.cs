// The story stages (stage rows of the static data): a challenge costs the stage's power (power[0])
// while the day's runs (dnum) last; the result counts the run in record.stage ([id, runs, resets])
// and gives the stage's gold (gb), experience (exp) and items; a stage won beyond the top passed one
// raises it. The stars of each stage's best run are kept in the role's stageStar ({stage: stars}),
// the star rewards claimed of each story (story rows' award) in storyAward ({story: [star...]}); a
// stage won with three stars is swept for its power (power[1]) and rewards, within the day's runs,
// which a reset (stageReset rows' sub diamonds by resets done, up to the VIP row's stage0) clears.
using System.Text.Json.Nodes;

public partial class Game
{
    static JsonArray StageRecord(Role role, string id)
    {
        var record = role.Data["record"]!.AsObject();
        var stages = (record["stage"] ??= new JsonArray()).AsArray();
        var run = stages.FirstOrDefault(s => Num(s![0]).ToString() == id)?.AsArray();
        if (run == null)
        {
            run = new JsonArray(long.Parse(id), 0, 0);
            stages.Add(run);
        }
        return run;
    }

    JsonObject StageStart(Role role, string id, JsonObject cache)
    {
        var stage = Row("stage", id);
        if (stage == null) return Error(901, "StageNotExist");
        if (Num(StageRecord(role, id)[1]) >= Num(stage["dnum"])) return Error(902, "StageNumLimit");
        if (!Spend(role, 10004, (int)Num(stage["power"]![0]), cache)) return Error(603, "NotEnoughItem");
        return Ok(new JsonObject { ["goblin"] = 0 }, cache);
    }

    static JsonObject RoleMap(Role role, string key) => (role.Data[key] ??= new JsonObject()).AsObject();

    JsonObject StageResult(Role role, string id, string logs, JsonObject cache)
    {
        var stage = Row("stage", id);
        if (stage == null) return Error(901, "StageNotExist");
        var run = StageRecord(role, id);
        run[1] = Num(run[1]) + 1;
        StageRewards(role, stage, cache);
        long star = Num(JsonNode.Parse(logs is { Length: > 0 } ? logs : "{}")?["star"]);
        var stars = RoleMap(role, "stageStar");
        if (star > Num(stars[id])) stars[id] = star;
        Count(role, "stageWin", 1, cache);
        // A story stage won beyond the role's top passed stage (step[0]) becomes its new top.
        var step = role.Data["step"]!.AsArray();
        if (Num(step[0]) < long.Parse(id))
        {
            step[0] = long.Parse(id);
            InfoSet(role, cache, "step");
        }
        return Ok(null, cache);
    }

    void StageRewards(Role role, JsonObject stage, JsonObject cache)
    {
        Grant(role, 10002, (int)Num(stage["gb"]), cache);
        Grant(role, 10003, (int)Num(stage["exp"]), cache);
        foreach (var item in stage["item"]?.AsArray() ?? new JsonArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
    }

    // A story's stages with the stars of each (0 for one not won), its star total and the star
    // rewards claimed.
    JsonObject StageInfo(Role role, string id)
    {
        if (Row("story", id) == null) return Error(901, "StageNotExist");
        var stars = RoleMap(role, "stageStar");
        var stages = new JsonArray();
        long total = 0;
        foreach (var stage in Table("stage").Where(s => Num(s!["story"]).ToString() == id))
        {
            long v = Num(stars[Num(stage!["id"]).ToString()]);
            total += v;
            stages.Add(new JsonObject { ["k"] = Num(stage["id"]), ["v"] = v });
        }
        var award = RoleMap(role, "storyAward")[id]?.DeepClone() ?? new JsonArray();
        return Ok(new JsonObject { ["stage"] = stages, ["story"] = new JsonObject { ["star"] = total, ["award"] = award }, ["Star"] = total });
    }

    // A story's reward for a star count its stages reach, claimed once.
    JsonObject StageAward(Role role, string id, string star, JsonObject cache)
    {
        var award = Row("story", id)?["award"]?.AsArray().FirstOrDefault(a => Num(a!["star"]).ToString() == star);
        if (award == null) return Error(901, "StageNotExist");
        var claimed = (RoleMap(role, "storyAward")[id] ??= new JsonArray()).AsArray();
        if (claimed.Any(c => Num(c).ToString() == star)) return Error(906, "RewardReceived");
        var stars = RoleMap(role, "stageStar");
        long total = Table("stage").Where(s => Num(s!["story"]).ToString() == id).Sum(s => Num(stars[Num(s!["id"]).ToString()]));
        if (total < Num(award["star"])) return Error(903, "StageAwardStarLimit");
        claimed.Add(Num(award["star"]));
        Grant(role, (int)Num(award["key"]), (int)Num(award["num"]), cache);
        return Ok(null, cache);
    }

    // num runs of a stage won with three stars, each paying power[1] and giving the stage's rewards.
    JsonObject StageFast(Role role, string id, int num, JsonObject cache)
    {
        var stage = Row("stage", id);
        if (stage == null) return Error(901, "StageNotExist");
        if (Num(RoleMap(role, "stageStar")[id]) < 3) return Error(904, "StageFastStarLimit");
        var run = StageRecord(role, id);
        if (Num(run[1]) + num > Num(stage["dnum"])) return Error(902, "StageNumLimit");
        if (!Spend(role, 10004, (int)Num(stage["power"]![1]) * num, cache)) return Error(603, "NotEnoughItem");
        run[1] = Num(run[1]) + num;
        var runs = new JsonArray();
        for (int i = 0; i < num; i++)
        {
            StageRewards(role, stage, cache);
            var items = new JsonArray((stage["item"]?.AsArray() ?? new JsonArray()).Select(item => (JsonNode)new JsonArray(Num(item!["key"]), Num(item["num"]))).ToArray());
            runs.Add(new JsonObject { ["exp"] = Num(stage["exp"]), ["gb"] = Num(stage["gb"]), ["item"] = items, ["boss"] = new JsonArray() });
        }
        Count(role, "stageWin", num, cache);
        return Ok(runs, cache);
    }

    // Clears a stage's day runs for the diamonds of the resets done so far.
    JsonObject StageReset(Role role, string id, JsonObject cache)
    {
        if (Row("stage", id) == null) return Error(901, "StageNotExist");
        var run = StageRecord(role, id);
        var costs = Table("stageReset");
        long done = Num(run[2]);
        var vip = Row("vip", Num(role.Data["vip"]).ToString());
        if (done >= costs.Count || done >= Num(vip?["stage0"])) return Error(905, "StageResetNumMax");
        if (!Spend(role, 10001, (int)Num(costs[(int)done]!["sub"]), cache)) return Error(603, "StageResetCostLimit");
        run[1] = 0;
        run[2] = done + 1;
        return Ok(null, cache);
    }

    // A world tree stage (wtree rows keyed level * 10000 + id) opens after the one the role passed
    // (its wtree) from the row's level, for its AP in power; a win passes it and gives its items.
    JsonObject WtreeStart(Role role, string id, string level, JsonObject cache)
    {
        var row = Row("wtree", (long.Parse(level) * 10000 + long.Parse(id)).ToString());
        if (row == null) return Error(901, "StageNotExist");
        if (long.Parse(id) > Num(role.Data["wtree"]) + 1 || Num(role.Data["lv"]) < Num(row["lv_limit"])) return Error(907, "StageFrontLimit");
        if (!Spend(role, 10004, (int)Num(row["AP"]), cache)) return Error(603, "NotEnoughItem");
        return Ok(null, cache);
    }

    JsonObject WtreeResult(Role role, string id, string level, JsonObject cache)
    {
        var row = Row("wtree", (long.Parse(level) * 10000 + long.Parse(id)).ToString());
        if (row == null) return Error(901, "StageNotExist");
        foreach (var item in row["item"]?.AsArray() ?? new JsonArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        if (long.Parse(id) > Num(role.Data["wtree"]))
        {
            role.Data["wtree"] = long.Parse(id);
            InfoSet(role, cache, "wtree");
        }
        return Ok(null, cache);
    }

    // The world boss of a bossMap row: the damage done to it (by the roles' recorded fights, kept
    // per boss) and its ranking, the role's own row beside the top ten.
    readonly Dictionary<string, Dictionary<string, long>> bossDamage = new();

    JsonObject WorldBossData(Role role, string id)
    {
        if (Row("bossMap", id) == null) return Error(901, "StageNotExist");
        var damage = bossDamage.TryGetValue(id, out var d) ? d : new Dictionary<string, long>();
        var ranked = damage.OrderByDescending(p => p.Value).Select((p, i) => (JsonNode)new JsonObject
        {
            ["uid"] = p.Key, ["name"] = roles[p.Key].Data["name"]!.DeepClone(), ["lv"] = roles[p.Key].Data["lv"]!.DeepClone(), ["sort"] = i + 1, ["val"] = p.Value,
        }).ToList();
        var my = ranked.FirstOrDefault(r => (string)r!["uid"]! == role.Uid)?.DeepClone();
        return Ok(new JsonObject { ["boss"] = damage.Values.Sum(), ["boss_lv"] = 0, ["my"] = my, ["top"] = new JsonArray(ranked.Take(10).Select(r => r!.DeepClone()).ToArray()) });
    }
}
