// The rewards and activities: the continuous-login count (achievement type 1004) that each day's
// check-in keeps, the day's sign-in reward (rewardCLogin) and the online reward of the hour
// (rewardOnline), each claimed once a day; the dynamic activities of data/active.json, whose
// milestones are claimed when the role's value (an achievement count or a record) reaches them, num
// times each; the carnival's tasks (carnivalTask, claimed once its day has come and its achievement
// count reached) and its steps (carnivalStep, claimed once as many tasks are claimed). What the role
// took and when stays in Role.Active. The VIP daily gift (active_vipDayAward of the role's VIP
// level) is claimed once a day, kept as the level plus one in record.vipDayAward. A story wish (storyWish) is given once the role has passed its
// limit stage (step[0]) and kept in the role's story.<story>.wish. The lucky wheel (SpinWin, SpinWinCost) is
// paid and spun; /reward/data tells the day of the last sign-in and whether the first pay was taken;
// a trial reward tier (RaytheonTest) is given once its achievement count is reached.
using System.Text.Json.Nodes;

public partial class Game
{
    // The server's day and hour in its time zone (the base row timeZone, 8 when there is none), as
    // the client's ServerTime counts them.
    long ZoneNow => Now + (Row("base", "timeZone")?["val"] is JsonNode tz ? Num(tz) : 8) * 3600000;
    long Today => ZoneNow / 86400000;
    int Hour => (int)(ZoneNow / 3600000 % 24);

    // A check-in on a new day adds one to the continuous-login count, or starts it again at 1 when
    // the role did not check in the day before.
    void CountLogin(Role role)
    {
        long last = Num(role.Active["login"]);
        if (last == Today) return;
        var achieve = role.Data["achieve"]!.AsObject();
        var key = role.Uid + "-1004";
        // A role not seen logging in yet goes on with the run it was seeded with.
        achieve[key] = last == Today - 1 || last == 0 ? Num(achieve[key]) + 1 : 1;
        role.Active["login"] = Today;
    }

    // The day's sign-in: each day of the run (up to the rows) draws one of its row's items; an item
    // drawn n times also gives the gift of the n-th row, num times over.
    JsonObject SignIn(Role role, JsonObject cache)
    {
        var rows = Table("rewardCLogin");
        int days = (int)Math.Min(Num(role.Data["achieve"]![role.Uid + "-1004"]), rows.Count);
        if (days == 0) return Error(1101, "NotSignIn");
        if (Num(role.Active["clogin"]) == Today) return Error(1102, "SignInToday");
        role.Active["clogin"] = Today;
        var drawn = new JsonArray();
        for (int i = 0; i < days; i++)
        {
            var items = rows[i]!["item"]!.AsArray();
            var item = items[random.Next(items.Count)]!;
            drawn.Add(new JsonObject { ["id"] = Num(item["key"]), ["num"] = Num(item["num"]) });
        }
        foreach (var same in drawn.GroupBy(d => Num(d!["id"])))
        {
            int n = same.Count();
            Grant(role, (int)same.Key, (int)(Num(same.First()!["num"]) * (n + Num(rows[n - 1]!["gift"]))), cache);
        }
        return Ok(drawn, cache);
    }

    // The rewards taken: the day of the last sign-in as the client indexes days (yyyyMMdd in the
    // server's zone, 0 before the first) and whether the first-pay reward is taken.
    JsonObject RewardData(Role role)
    {
        long day = Num(role.Active["clogin"]);
        var date = DateTime.UnixEpoch.AddDays(day);
        return Ok(new JsonObject
        {
            ["CLogin"] = day == 0 ? 0 : date.Year * 10000 + date.Month * 100 + date.Day,
            ["FPay"] = role.Data["reward"]!.AsObject().ContainsKey("FPay") ? 1 : 0,
        });
    }

    // The online reward of a row whose hours [time[0], time[1]) hold the server's hour, once a day.
    JsonObject OnlineReward(Role role, string id, JsonObject cache)
    {
        var row = Row("rewardOnline", id);
        if (row == null) return Error(1103, "RewardNotExist");
        var time = row["time"]!.AsArray();
        if (Hour < Num(time[0]) || Hour >= Num(time[1])) return Error(1104, "RewardNotTime");
        if (Num(role.Active["online" + id]) == Today) return Error(1105, "RewardReceived");
        role.Active["online" + id] = Today;
        role.Data["record"]!["dayOnlineAward"] = Num(row["id"]);
        foreach (var item in row["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(null, cache);
    }

    JsonArray Actives() => JsonNode.Parse(System.IO.File.ReadAllText(Path.Combine(dataDir, "active.json")))!.AsArray();

    JsonObject Claims(Role role, string id) => ((role.Active["dyn"] ??= new JsonObject())[id] ??= new JsonObject()).AsObject();

    // The dynamic activities with what the role claimed of each (_val).
    JsonObject ActiveRows(Role role)
    {
        var rows = Actives();
        foreach (var row in rows) row!["_val"] = Claims(role, (string)row["_id"]!).DeepClone();
        return Ok(rows);
    }

    // The role's value that an activity counts: achieve.<type> (keyed by AVal when it is above 0),
    // record.<name>, or a value of the role's own (vip, the gold mine's draws).
    long ActiveValue(Role role, JsonNode row)
    {
        var key = ((string)row["AKey"]!).Split('.');
        if (key.Length == 1) return Num(role.Data[key[0]]);
        if (key[0] == "achieve") return Num(role.Data["achieve"]![role.Uid + "-" + key[1] + (Num(row["AVal"]) > 0 ? "-" + Num(row["AVal"]) : "")]);
        return Num(role.Data["record"]![key[1]]);
    }

    // A milestone k of activity id: reached, claimed fewer than num times (any number of times
    // with num 0), its sub paid (a gold mine draw, an exchange), then its add given; sub and add
    // are triples (kind, item, count).
    JsonObject ActiveFetch(Role role, string id, string k, JsonObject cache)
    {
        var row = Actives().FirstOrDefault(r => (string)r!["_id"]! == id);
        var item = row?["item"]?[k];
        if (item == null) return Error(1201, "ActiveNotExist");
        if (ActiveValue(role, row!) < Num(item["val"])) return Error(1202, "ActiveNotReach");
        var claims = Claims(role, id);
        if (Num(item["num"]) > 0 && Num(claims[k]) >= Num(item["num"])) return Error(1203, "ActiveReceived");
        static IEnumerable<(int id, int n)> Triples(JsonNode s) => ((string)s ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Chunk(3).Where(t => t.Length == 3).Select(t => (int.Parse(t[1]), int.Parse(t[2])));
        var pay = Triples(item["sub"]).ToList();
        if (pay.Any(p => Owned(role, p.id) < p.n)) return Error(603, "NotEnoughItem");
        foreach (var p in pay) Spend(role, p.id, p.n, cache);
        foreach (var g in Triples(item["add"])) Grant(role, g.id, g.n, cache);
        claims[k] = Num(claims[k]) + 1;
        return Ok(null, cache);
    }

    JsonObject Taken(Role role, string name) => (role.Active[name] ??= new JsonObject()).AsObject();

    JsonObject CarnivalTask(Role role, string id, JsonObject cache)
    {
        var row = Row("carnivalTask", id);
        if (row == null) return Error(1301, "CarnivalNotExist");
        long day = Today - (Num(role.Data["time"]) + ZoneNow - Now) / 86400000 + 1;
        var key = role.Uid + "-" + Num(row["type"]) + string.Concat(row["key"]!.AsArray().Where(k => Num(k) > 0).Select(k => "-" + Num(k)));
        long count = Num(role.Data["achieve"]![key]);
        bool rank = Num(Row("achieveType", Num(row["type"]).ToString())?["comp"]) == 1;
        if (day < Num(row["day"]) || (rank ? count <= 0 || count > Num(row["tar"]) : count < Num(row["tar"]))) return Error(1302, "CarnivalNotDone");
        var taken = Taken(role, "carnivalTask");
        if (taken.ContainsKey(id)) return Error(1303, "CarnivalReceived");
        taken[id] = 1;
        foreach (var item in row["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(null, cache);
    }

    JsonObject CarnivalStep(Role role, string id, JsonObject cache)
    {
        var row = Row("carnivalStep", id);
        if (row == null) return Error(1301, "CarnivalNotExist");
        if (Taken(role, "carnivalTask").Count < Num(row["id"])) return Error(1302, "CarnivalNotDone");
        var taken = Taken(role, "carnivalStep");
        if (taken.ContainsKey(id)) return Error(1303, "CarnivalReceived");
        taken[id] = 1;
        foreach (var item in row["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(null, cache);
    }

    JsonObject StoryWish(Role role, string id, JsonObject cache)
    {
        var row = Row("storyWish", id);
        if (row == null) return Error(1401, "WishNotExist");
        if (Num(role.Data["step"]!.AsArray().FirstOrDefault()) < Num(row["limit"])) return Error(1402, "WishNotReach");
        var story = ((role.Data["story"]!.AsObject()[Num(row["story"]).ToString()] ??= new JsonObject())["wish"] ??= new JsonArray()).AsArray();
        if (story.Any(w => Num(w) == Num(row["id"]))) return Error(1403, "WishReceived");
        story.Add(Num(row["id"]));
        foreach (var item in row["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(null, cache);
    }

    JsonObject VipDayAward(Role role, JsonObject cache)
    {
        var record = role.Data["record"]!.AsObject();
        if (Num(record["vipDayAward"]) > 0 && Num(role.Active["vipDay"]) == Today) return Error(1501, "VipAwardReceived");
        var row = Row("active_vipDayAward", Num(role.Data["vip"]).ToString());
        if (row == null) return Error(1502, "VipAwardNotExist");
        role.Active["vipDay"] = Today;
        record["vipDayAward"] = Num(role.Data["vip"]) + 1;
        foreach (var item in row["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(null, cache);
    }

    // The lucky wheel: a SpinWinCost row (its id the number of spins) is paid in diamonds (num) and
    // gives its items; each spin lands on a SpinWin row drawn by its chance, gives its item and adds
    // its pval to the role's luck (spin), and with a luck of 100 lands on the first tagged row for
    // 100 of it. The answer is the places landed on.
    JsonObject Spin(Role role, string id, JsonObject cache)
    {
        var cost = Row("SpinWinCost", id);
        if (cost == null) return Error(1601, "SpinNotExist");
        if (!Spend(role, 10001, (int)Num(cost["num"]), cache)) return Error(603, "NotEnoughItem");
        foreach (var item in cost["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        var rows = Table("SpinWin").ToList();
        var landed = new JsonArray();
        for (int n = 0; n < Num(cost["id"]); n++)
        {
            int at = rows.FindIndex(r => Num(r!["tag"]) > 0);
            if (Num(role.Data["spin"]) >= 100 && at >= 0) role.Data["spin"] = Num(role.Data["spin"]) - 100;
            else
            {
                long draw = random.NextInt64(rows.Sum(r => Num(r!["chance"])));
                for (at = 0; draw >= Num(rows[at]!["chance"]); at++) draw -= Num(rows[at]!["chance"]);
            }
            foreach (var item in rows[at]!["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
            role.Data["spin"] = Num(role.Data["spin"]) + Num(rows[at]!["pval"]);
            landed.Add(at);
        }
        InfoSet(role, cache, "spin");
        return Ok(landed, cache);
    }

    // A trial reward tier (RaytheonTest, its id the place of its flag in the role's arenaKing) is
    // given once the role's count of its achievement reaches tar.
    JsonObject TrialReward(Role role, string k, JsonObject cache)
    {
        var row = Row("RaytheonTest", k);
        var flags = role.Data["arenaKing"]!.AsArray();
        int at = (int)Num(row?["id"]);
        if (row == null || at >= flags.Count) return Error(1201, "ActiveNotExist");
        if (Num(role.Data["achieve"]![role.Uid + "-" + Num(row["achieve_id"])]) < Num(row["tar"])) return Error(1202, "ActiveNotReach");
        if (Num(flags[at]) > 0) return Error(1203, "ActiveReceived");
        flags[at] = 1;
        foreach (var item in row["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(null, cache);
    }
}
