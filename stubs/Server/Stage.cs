// The story stages (stage rows of the static data): a challenge costs the stage's power (power[0])
// while the day's runs (dnum) last; the result counts the run in record.stage ([id, runs, resets])
// and gives the stage's gold (gb), experience (exp) and items; a stage won beyond the top passed one
// raises it. The stars of each stage's best run are kept in the role's stageStar ({stage: stars}),
// the star rewards claimed of each story (story rows' award) in storyAward ({story: [star...]}); a
// stage won with three stars is swept for its power (power[1]) and rewards, within the day's runs,
// which a reset (stageReset rows' sub diamonds by resets done, up to the VIP row's stage0) clears.
// A stage whose row has lots ends its win at a lottery: one prize drawn from the stage's items for
// each stageLots row (ids from 0, the roll they price), the first given with the win (and with each
// sweep) and each next one by a roll that pays its row's sub diamonds from its row's VIP level on.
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
        JsonObject data = null;
        if (Num(stage["lots"]) > 0)
        {
            var board = new JsonArray(Table("stageLots").Select(_ => (JsonNode)LotsPrize(stage)).ToArray());
            role.Active["lots"] = new JsonObject { ["board"] = board, ["rolls"] = 1 };
            Grant(role, (int)Num(board[0]![0]), (int)Num(board[0]![1]), cache);
            data = new JsonObject { ["lots"] = board.DeepClone() };
        }
        // A story stage won beyond the role's top passed stage (step[0]) becomes its new top.
        var step = role.Data["step"]!.AsArray();
        if (Num(step[0]) < long.Parse(id))
        {
            step[0] = long.Parse(id);
            InfoSet(role, cache, "step");
        }
        return Ok(data, cache);
    }

    // One of the stage's items, drawn by their weights (val).
    static JsonArray LotsPrize(JsonObject stage)
    {
        var items = stage["item"]!.AsArray();
        long pick = random.NextInt64(items.Sum(i => Math.Max(1, Num(i!["val"]))));
        var item = items.First(i => (pick -= Math.Max(1, Num(i!["val"]))) < 0)!;
        return new JsonArray(Num(item["key"]), Num(item["num"]));
    }

    // The next prize of the lottery of the last stage won, for its stageLots row's diamonds.
    JsonObject StageLots(Role role, JsonObject cache)
    {
        if (role.Active["lots"] is not JsonObject lots || Num(lots["rolls"]) >= lots["board"]!.AsArray().Count) return Error(901, "StageNotExist");
        int roll = (int)Num(lots["rolls"]);
        var row = Row("stageLots", roll.ToString())!;
        if (Num(role.Data["vip"]) < Num(row["vip"])) return Error(908, "NeedVip");
        if (!Spend(role, 10001, (int)Num(row["sub"]), cache)) return Error(603, "ZuanShiBuZu");
        var prize = lots["board"]![roll]!;
        Grant(role, (int)Num(prize[0]), (int)Num(prize[1]), cache);
        lots["rolls"] = roll + 1;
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
            var lots = Num(stage["lots"]) > 0 ? new JsonArray(LotsPrize(stage)) : null;
            if (lots != null) Grant(role, (int)Num(lots[0]![0]), (int)Num(lots[0]![1]), cache);
            runs.Add(new JsonObject { ["exp"] = Num(stage["exp"]), ["gb"] = Num(stage["gb"]), ["item"] = items, ["boss"] = new JsonArray(), ["lots"] = lots });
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

    Dictionary<string, long> BossDamage(string id) => bossDamage.TryGetValue(id, out var d) ? d : bossDamage[id] = new Dictionary<string, long>();

    JsonArray BossRanking(string id) => new JsonArray(BossDamage(id).OrderByDescending(p => p.Value).Select((p, i) => (JsonNode)new JsonObject
    {
        ["uid"] = p.Key, ["name"] = roles[p.Key].Data["name"]!.DeepClone(), ["lv"] = roles[p.Key].Data["lv"]!.DeepClone(), ["sort"] = i + 1, ["val"] = p.Value,
    }).ToArray());

    JsonObject WorldBossData(Role role, string id)
    {
        if (Row("bossMap", id) == null) return Error(901, "StageNotExist");
        var ranked = BossRanking(id);
        var my = ranked.FirstOrDefault(r => (string)r!["uid"]! == role.Uid)?.DeepClone();
        return Ok(new JsonObject { ["boss"] = BossDamage(id).Values.Sum(), ["boss_lv"] = 0, ["my"] = my, ["top"] = new JsonArray(ranked.Take(10).Select(r => r!.DeepClone()).ToArray()) });
    }

    // The role's world boss record (record.worldBoss): the boss it fights today, the buffs bought,
    // the revivals paid and when its last fight ended.
    static JsonObject BossRecord(Role role) =>
        (role.Data["record"]!["worldBoss"] ??= new JsonObject { ["id"] = 0, ["buff"] = 0, ["reborn"] = 0, ["time"] = 0 }).AsObject();

    // A fight against a living boss while its event (the event row of the same id) is open, within
    // the event's day runs (record.events), on the role's boss of the day; before the bossMap row's
    // rebornTime has passed since the last fight, only with reborn for the bossExtra row's revival cost.
    JsonObject WorldBossStart(Role role, string id, bool reborn, JsonObject cache)
    {
        var map = Row("bossMap", id);
        var ev = Row("event", id);
        if (map == null || ev == null) return Error(901, "StageNotExist");
        var record = BossRecord(role);
        var events = (role.Data["record"]!["events"] ??= new JsonObject()).AsObject();
        if (Num(record["id"]) != 0 && Num(record["id"]) != long.Parse(id)) return Error(909, "AdvEventPeriodLimitHint");
        if (Num(events[id]) >= Num(ev["dnum"])) return Error(910, "AdvEventChallengeTimesLimitHint");
        if (BossDamage(id).Values.Sum() >= MonsterHp(Num(map["boss_id1"]))) return Error(911, "4192");
        if (Now < Num(record["time"]) + Num(map["rebornTime"]))
        {
            if (!reborn) return Error(912, "4536");
            var extra = Table("bossExtra");
            if (!Spend(role, 10001, (int)Num(extra[(int)Math.Min(Num(record["reborn"]), extra.Count - 1)]!["rebornCost"]), cache)) return Error(603, "NotEnoughItem");
            record["reborn"] = Num(record["reborn"]) + 1;
        }
        record["id"] = long.Parse(id);
        events[id] = Num(events[id]) + 1;
        role.Active["worldBoss"] = id;
        return Ok(record.DeepClone(), cache);
    }

    // The damage of the fight's report comes off the boss (up to its health left) and counts for the
    // role's ranking; the fight's end starts the revival time. The fight that fells the boss gives
    // each ranked role its rank's reward (the bossRankAward row's first entry of sort at least its rank).
    JsonObject WorldBossResult(Role role, string id, string logs, JsonObject cache)
    {
        var map = Row("bossMap", id);
        if (map == null || (string)role.Active["worldBoss"] != id) return Error(901, "StageNotExist");
        role.Active.Remove("worldBoss");
        var damage = BossDamage(id);
        long hp = MonsterHp(Num(map["boss_id1"])), dmg = Math.Min(ReportDamage(logs), hp - damage.Values.Sum());
        damage[role.Uid] = damage.GetValueOrDefault(role.Uid) + dmg;
        var record = BossRecord(role);
        record["time"] = Now;
        if (dmg > 0 && damage.Values.Sum() >= hp)
        {
            foreach (var rank in BossRanking(id))
            {
                var award = Row("bossRankAward", id)?["Coll"]?.AsArray().FirstOrDefault(c => Num(c!["sort"]) >= Num(rank!["sort"]));
                var ranked = roles[(string)rank!["uid"]!];
                foreach (var item in award?["item"]?.AsArray() ?? new JsonArray())
                    Grant(ranked, (int)Num(item!["key"]), (int)Num(item["num"]), ranked == role ? cache : new JsonObject());
            }
        }
        return Ok(Num(record["time"]), cache);
    }

    // One more damage buff (bossExtra row by buffs bought) for its cost in diamonds, up to the base's
    // worldBossBuff.
    JsonObject WorldBossBuff(Role role, JsonObject cache)
    {
        var record = BossRecord(role);
        var extra = Table("bossExtra");
        if (Num(record["buff"]) >= Num(Row("base", "worldBossBuff")?["val"])) return Error(913, "4518");
        if (!Spend(role, 10001, (int)Num(extra[(int)Math.Min(Num(record["buff"]), extra.Count - 1)]!["cost"]), cache)) return Error(603, "NotEnoughItem");
        record["buff"] = Num(record["buff"]) + 1;
        return Ok(null, cache);
    }

    // The treasure caves (event rows 1 and 2, their stages the eventOgre rows of that type): the stars
    // of each cave stage's best run ({stage: stars}, kept in the role's eventStar) are the event data.
    JsonObject EventData(Role role) => Ok(RoleMap(role, "eventStar").DeepClone());

    // A cave fight counts a run of its event in record.events, the day's runs being the VIP row's
    // BaoZang for the caves and the event row's dnum for the others.
    JsonObject EventStart(Role role, string id, JsonObject cache)
    {
        var ogre = Row("eventOgre", id);
        var ev = ogre == null ? null : Row("event", Num(ogre["type"]).ToString());
        if (ev == null) return Error(901, "StageNotExist");
        var key = Num(ev["id"]).ToString();
        var events = (role.Data["record"]!["events"] ??= new JsonObject()).AsObject();
        long max = key == "1" || key == "2" ? Num(Row("vip", Num(role.Data["vip"]).ToString())?["BaoZang"]) : Num(ev["dnum"]);
        if (Num(events[key]) >= max) return Error(910, "ChallangeTimesReachTop");
        events[key] = Num(events[key]) + 1;
        InfoSet(role, cache, "record");
        role.Active["event"] = id;
        return Ok(null, cache);
    }

    // The result of the fight started gives the stage's items once; its stars are those of its time
    // (logs' time in seconds) against the row's star times, as the fight's time board counts them.
    JsonObject EventResult(Role role, string id, string logs, JsonObject cache)
    {
        var ogre = Row("eventOgre", id);
        if (ogre == null || (string)role.Active["event"] != id) return Error(901, "StageNotExist");
        role.Active.Remove("event");
        foreach (var item in ogre["item"]?.AsArray() ?? new JsonArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        long time = Num(JsonNode.Parse(logs is { Length: > 0 } ? logs : "{}")?["time"]);
        var times = ogre["star"]!.AsArray();
        int first = times.ToList().FindIndex(t => time <= Num(t));
        long star = first < 0 ? 0 : times.Count - first;
        var stars = RoleMap(role, "eventStar");
        if (star > Num(stars[id])) stars[id] = star;
        return Ok(null, cache);
    }
}
