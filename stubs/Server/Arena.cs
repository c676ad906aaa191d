// The arena, the ladder, the offline duels and the rankings. A ranking (/data/sort) lists the roles
// of the player's server by the role value its key names (userlv the level, userap the power, cjb
// the achievement points, arena1 and arena3 the arena scores), highest first; sort is a 0-based
// place, the reply's sort the player's own. A role's arena state is kept beside its data (the client
// reads the role's record as numbers): B11 and B33 {rank, score} (the score kept ten times the one
// shown, rank 0 until it has fought), the reward boxes (num, reward) counted from time, at first the
// role's arenaTime (the seed's veteran has one) or its creation.
using System.Text.Json.Nodes;

public partial class Game
{
    static readonly Dictionary<string, Func<Role, long>> sortValues = new()
    {
        ["userlv"] = r => Num(r.Data["lv"]), ["userap"] = r => Num(r.Data["ap"]), ["cjb"] = r => Num(r.Data["cjb"]),
        ["arena1"] = r => Num(ArenaRecord(r)["B11"]!["score"]), ["arena3"] = r => Num(ArenaRecord(r)["B33"]!["score"]),
    };

    static readonly Dictionary<string, JsonObject> arenas = new();

    static JsonObject ArenaRecord(Role role)
    {
        if (!arenas.TryGetValue(role.Uid, out var record)) arenas[role.Uid] = record = new JsonObject
        {
            ["B11"] = new JsonObject { ["rank"] = 0, ["score"] = 0 }, ["B33"] = new JsonObject { ["rank"] = 0, ["score"] = 0 },
            ["num"] = 0, ["reward"] = 0, ["time"] = Num(role.Data["arenaTime"] ?? role.Data["time"]),
        };
        return record;
    }

    // The role's record with its place: 1 + the roles of its server with a higher score, once it has fought;
    // and its reward boxes, one each arenaRewardTime hours since time, at most arenaRewardMax, all to claim.
    JsonObject ArenaData(Role role)
    {
        var record = ArenaRecord(role);
        long interval = Num(Row("arenaBase", "arenaRewardTime")?["val"]) * 3600 * 1000, boxes = (Now - Num(record["time"])) / interval;
        if (boxes > 0)
        {
            record["num"] = Math.Min(Num(record["num"]) + boxes, Num(Row("arenaBase", "arenaRewardMax")?["val"]));
            record["time"] = Num(record["time"]) + boxes * interval;
        }
        record["reward"] = Num(record["num"]);
        foreach (var board in new[] { "B11", "B33" })
        {
            var b = record[board]!;
            if (Num(b["rank"]) > 0) b["rank"] = 1 + ServerRoles(role).Count(r => Num(ArenaRecord(r)[board]!["score"]) > Num(b["score"]));
        }
        return Ok(ArenaRecord(role).DeepClone());
    }

    // The boxes claimed, each the dailyReward item group's items, once.
    JsonObject ArenaReward(Role role, JsonObject cache)
    {
        ArenaData(role);
        var record = ArenaRecord(role);
        if (Num(record["reward"]) == 0) return Error(808, "4052");
        var group = Row("itemGroup", Num(Row("arenaBase", "dailyReward")?["val"]).ToString());
        foreach (var item in group?["Coll"]?.AsArray() ?? new JsonArray()) Grant(role, (int)Num(item!["key"]), (int)(Num(item["num"]) * Num(record["reward"])), cache);
        record["num"] = 0;
        record["reward"] = 0;
        return Ok(null, cache);
    }

    // A fight against an arena robot of the role's own score (the client builds it from that score):
    // the client's star says who won; a win takes ArenaScoreStep points (shown scale) and a loss gives
    // them up, never below 0, and the robot the other way. The report's lines are the role and the
    // robot, rate before, result after.
    const int ArenaScoreStep = 16;

    JsonObject ArenaRobot(Role role, string logs)
    {
        bool win = Num(JsonNode.Parse(logs)?["star"]) > 0;
        var line = ArenaSettle(role, "B11", win);
        long rate = Num(line["rate"]), robot = Math.Max(0, rate + (win ? -ArenaScoreStep : ArenaScoreStep));
        return Ok(new JsonObject
        {
            ["stat"] = win ? 0 : 1,
            ["team"] = new JsonArray(new JsonArray(line), new JsonArray(new JsonObject { ["uid"] = "robot", ["rate"] = rate, ["result"] = robot })),
        });
    }

    // Moves the role's score on a board (B11 or B33) by ArenaScoreStep, never below 0: its report line.
    JsonObject ArenaSettle(Role role, string board, bool win)
    {
        var b = ArenaRecord(role)[board]!;
        long rate = Num(b["score"]) / 10, result = Math.Max(0, rate + (win ? ArenaScoreStep : -ArenaScoreStep));
        b["score"] = result * 10;
        b["rank"] = 1;
        return new JsonObject { ["uid"] = role.Uid, ["rate"] = rate, ["result"] = result };
    }

    // A 3v3 arena fight's result (/arena/report), settled at its first report as the reporter's star
    // says: each player's B33 score moves as in a robot fight. Each player takes it once.
    readonly Dictionary<string, JsonObject> arenaFights = new();
    readonly HashSet<string> arenaReports = new();

    JsonObject ArenaReport(Role role, string key, string logs, JsonObject cache)
    {
        var players = Battle.FightSides(key, role.Uid);
        if (players == null || Battle.FightGkid(key, role.Uid) < Battle.ArenaGkid || !arenaReports.Add(key + "|" + role.Uid)) return Error(809, "OpError");
        if (!arenaFights.TryGetValue(key, out var result))
        {
            uint mine = players.First(p => p.playerid == role.Uid).team;
            uint stat = Num(JsonNode.Parse(logs)?["star"]) > 0 ? mine : 1 - mine;
            var team = new JsonArray(new JsonArray(), new JsonArray());
            foreach (var p in players) team[(int)p.team]!.AsArray().Add(ArenaSettle(roles[p.playerid], "B33", p.team == stat));
            arenaFights[key] = result = new JsonObject { ["stat"] = stat, ["team"] = team };
        }
        return Ok(result.DeepClone(), cache);
    }

    IEnumerable<Role> ServerRoles(Role role) => roles.Values.Where(r => r.Sid == role.Sid);

    // What the lists show of a role (ChallengerInfo).
    JsonObject Challenger(Role role, int sort, long val) => new JsonObject
    {
        ["uid"] = role.Uid, ["name"] = role.Data["name"]!.DeepClone(), ["zhiye"] = role.Data["zhiye"]!.DeepClone(),
        ["lv"] = role.Data["lv"]!.DeepClone(), ["vip"] = role.Data["vip"]!.DeepClone(), ["ap"] = Num(role.Data["ap"]),
        ["sort"] = sort, ["val"] = val, ["skin"] = role.Data["skin"]?.DeepClone(), ["club"] = role.Data["club"]?["name"]?.DeepClone(),
        ["wing"] = role.Data["wing"]?.DeepClone(), ["EPos"] = role.Data["EPos"]?.DeepClone(),
    };

    // The ladder's lists (ladder0 all, ladder<n> the class n) keep the ladder's order, val the place.
    JsonObject Ranking(Role role, string key, int start, int end)
    {
        bool ladder = key.StartsWith("ladder");
        var value = ladder ? r => 1 + Ladder(role).IndexOf(r.Uid) : sortValues[key];
        var sorted = ladder ? Ladder(role).Select(u => roles[u]).Where(r => key == "ladder0" || "ladder" + Num(r.Data["zhiye"]) == key).ToList()
            : ServerRoles(role).OrderByDescending(value).ToList();
        var rows = new JsonArray();
        for (int i = Math.Max(start, 0); i <= end && i < sorted.Count; i++) rows.Add(Challenger(sorted[i], i, value(sorted[i])));
        return Ok(new JsonObject { ["sort"] = sorted.IndexOf(role), ["rows"] = rows });
    }

    // The unions by their members' power (clubapSort): a row each, its uid the union's id, the
    // player's place that of its union.
    JsonObject ClubRanking(Role role, int start, int end)
    {
        var sorted = clubs.Values.OrderByDescending(c => Members(c).Sum(m => Num(m.Data["ap"]))).ToList();
        var rows = new JsonArray();
        for (int i = Math.Max(start, 0); i <= end && i < sorted.Count; i++)
        {
            var leader = Members(sorted[i]).OrderByDescending(m => Num(sorted[i]["members"]![m.Uid])).First();
            var row = Challenger(leader, i, Members(sorted[i]).Sum(m => Num(m.Data["ap"])));
            row["uid"] = sorted[i]["id"]!.ToString();
            row["club"] = sorted[i]["name"]!.DeepClone();
            rows.Add(row);
        }
        return Ok(new JsonObject { ["sort"] = ClubOf(role) == null ? -1 : sorted.IndexOf(ClubOf(role)!), ["rows"] = rows });
    }
}

// The ladder: each server's roles in one order (a role not on it yet joins at its end, the strongest
// first); a role challenges one of the three just above it (below, at the top), as many times a day
// as its vip row's ladder and the challenges it bought (marketMoney's ladder[2]) allow. The fight
// started is kept in the role's battle ("ladder|uid|name") until its result: a win over a role above
// takes that role's place, a loss starts the cool-down (laddcd), which ladderDelCD diamonds clear.
public partial class Game
{
    readonly Dictionary<int, List<string>> ladders = new();
    readonly Dictionary<string, List<JsonObject>> ladderLogs = new();
    const long LadderCoolDown = 10 * 60 * 1000;

    List<string> Ladder(Role role)
    {
        if (!ladders.TryGetValue(role.Sid, out var ladder)) ladders[role.Sid] = ladder = new List<string>();
        ladder.AddRange(ServerRoles(role).Where(r => !ladder.Contains(r.Uid)).OrderByDescending(r => Num(r.Data["ap"])).Select(r => r.Uid).ToList());
        return ladder;
    }

    JsonObject LadderData(Role role)
    {
        var ladder = Ladder(role);
        int place = ladder.IndexOf(role.Uid);
        var above = Enumerable.Range(Math.Max(0, place - 3), Math.Min(3, place)).ToList();
        var players = new JsonArray((above.Count > 0 ? above : Enumerable.Range(place + 1, Math.Min(3, ladder.Count - place - 1)))
            .Select(i => (JsonNode)Challenger(roles[ladder[i]], i, Num(roles[ladder[i]].Data["ap"]))).ToArray());
        var logs = new JsonArray((ladderLogs.GetValueOrDefault(role.Uid) ?? new()).Select(l => (JsonNode)l.DeepClone()).ToArray());
        return Ok(new JsonObject
        {
            ["baseSort"] = place, ["targetSort"] = place, ["player"] = players, ["logs"] = logs,
            ["zhiyeSort"] = ladder.Take(place).Count(u => Num(roles[u].Data["zhiye"]) == Num(role.Data["zhiye"])),
        });
    }

    long LadderChallenges(Role role)
    {
        var bought = Num(role.Data["record"]!["buyladder"]);
        var rows = Table("marketMoney");
        long added = bought > 0 && rows.Count > 0 ? Num(rows[(int)Math.Min(bought - 1, rows.Count - 1)]!["ladder"]![2]) : 0;
        return Num(Row("vip", Num(role.Data["vip"]).ToString())?["ladder"]) + added - Num(role.Data["record"]!["dayladder"]);
    }

    JsonObject LadderStart(Role role, string userid, JsonObject cache)
    {
        if (!roles.TryGetValue(userid, out var target) || !Ladder(role).Contains(userid) || target == role) return Error(501, "RoleNotExist");
        if (LadderChallenges(role) <= 0) return Error(802, "ChallangeTimesReachTop");
        if (Num(role.Data["laddcd"]) > Now) return Error(803, "OfflinePvpClearCdMsg");
        var record = role.Data["record"]!.AsObject();
        record["dayladder"] = Num(record["dayladder"]) + 1;
        ((cache["record"] ??= new JsonObject()).AsObject())["dayladder"] = 1;
        role.Data["battle"] = "ladder|" + userid + "|" + (string)target.Data["name"]!;
        InfoSet(role, cache, "battle");
        return Ok(null, cache);
    }

    JsonObject LadderResult(Role role, string logs, JsonObject cache)
    {
        var battle = ((string)role.Data["battle"] ?? "").Split('|');
        if (battle[0] != "ladder" || !roles.TryGetValue(battle[1], out var target)) return Error(804, "OfflinePvpChallengeFail");
        bool win = Num(JsonNode.Parse(logs)?["star"]) > 0;
        var ladder = Ladder(role);
        int place = ladder.IndexOf(role.Uid), other = ladder.IndexOf(target.Uid);
        if (win && other < place)
        {
            ladder[other] = role.Uid;
            ladder[place] = target.Uid;
        }
        int now = ladder.IndexOf(role.Uid), theirs = ladder.IndexOf(target.Uid);
        LadderLog(role, target, win, place, now);
        LadderLog(target, role, !win, other, theirs);
        role.Data["battle"] = "";
        role.Data["laddcd"] = win ? Num(role.Data["laddcd"]) : Now + LadderCoolDown;
        role.Data["ladder"] = Math.Min(Num(role.Data["ladder"]), now + 1);
        InfoSet(role, cache, "battle", "laddcd", "ladder");
        return Ok(null, cache);
    }

    void LadderLog(Role role, Role other, bool win, int from, int to)
    {
        if (!ladderLogs.TryGetValue(role.Uid, out var list)) ladderLogs[role.Uid] = list = new List<JsonObject>();
        list.Insert(0, new JsonObject
        {
            ["uid"] = other.Uid, ["name"] = other.Data["name"]!.DeepClone(), ["zhiye"] = other.Data["zhiye"]!.DeepClone(),
            ["lv"] = other.Data["lv"]!.DeepClone(), ["win"] = win ? 1 : 0, ["time"] = Now, ["sort"] = new JsonArray(from, to),
        });
    }

    JsonObject LadderClearCd(Role role, JsonObject cache)
    {
        if (!Spend(role, 10001, (int)Num(Row("ladderBase", "ladderDelCD")?["val"]), cache)) return Error(603, "NotEnoughItem");
        role.Data["laddcd"] = 0;
        InfoSet(role, cache, "laddcd");
        return Ok(null, cache);
    }
}

// The duels (juedou): the role climbs the rounds of the juedou rows (id 100 + round), each round's
// opponents the Monster row of its number; a round won grants its row's items and its monsters'
// bossLoot, and a row with an rbox leaves that itemBox to open once. The buffs bought for a round
// (its row's buff i, paid in item and num) last until it is won.
public partial class Game
{
    static JsonObject Record(Role role) => role.Data["record"]!.AsObject();

    JsonObject JueDouRow(Role role) => Row("juedou", (101 + Num(Record(role)["jdNum"])).ToString());

    JsonArray JueDouOgre(Role role)
    {
        var record = Record(role);
        if (record["jdOgre"] is not JsonArray ogre || ogre.Count == 0)
        {
            var rows = Table("Monster");
            record["jdOgre"] = ogre = JueDouRow(role) == null || rows.Count == 0 ? new JsonArray()
                : new JsonArray(Num(rows[(int)(Num(record["jdNum"]) % rows.Count)]!["id"]));
        }
        return ogre;
    }

    JsonObject JueDouRecord(Role role) => new JsonObject
    {
        ["jdBuff"] = (Record(role)["jdBuff"] ??= new JsonArray()).DeepClone(), ["jdNum"] = Num(Record(role)["jdNum"]),
        ["jdOgre"] = JueDouOgre(role).DeepClone(),
    };

    JsonObject JueDouBuff(Role role, int i, JsonObject cache)
    {
        var buff = JueDouRow(role)?["buff"]?[i];
        var bought = (Record(role)["jdBuff"] ??= new JsonArray()).AsArray();
        if (buff == null || bought.Any(b => Num(b) == i)) return Error(805, "4052");
        if (!Spend(role, (int)Num(buff["item"]), (int)Num(buff["num"]), cache)) return Error(603, "NotEnoughItem");
        bought.Add(i);
        return Ok(null, cache);
    }

    JsonObject JueDouStart(Role role) => JueDouRow(role) == null ? Error(806, "ChallangeTimesReachTop") : Ok(JueDouRecord(role));

    JsonObject JueDouResult(Role role, string logs, JsonObject cache)
    {
        var row = JueDouRow(role);
        if (row != null && Num(JsonNode.Parse(logs)?["star"]) > 0)
        {
            var record = Record(role);
            var items = row["item"]!.AsArray().Concat(JueDouOgre(role).SelectMany(m => Row("bossLoot", Num(m).ToString())?["item"]?.AsArray() ?? new JsonArray()));
            foreach (var item in items.ToList()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
            var changed = (cache["record"] ??= new JsonObject()).AsObject();
            record["jdNum"] = Num(record["jdNum"]) + 1;
            changed["jdNum"] = 1;
            if (Num(row["rbox"]) > 0)
            {
                record["jdBox"] = Num(row["rbox"]);
                changed["jdBox"] = Num(row["rbox"]);
            }
            record["jdBuff"] = new JsonArray();
            record["jdOgre"] = null;
        }
        return Ok(JueDouRecord(role), cache);
    }

    JsonObject JueDouBox(Role role, JsonObject cache)
    {
        var record = Record(role);
        var box = Row("itemBox", Num(record["jdBox"]).ToString());
        if (box == null) return Error(807, "4052");
        foreach (var item in box["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        ((cache["record"] ??= new JsonObject()).AsObject())["jdBox"] = -Num(record["jdBox"]);
        record["jdBox"] = 0;
        return Ok(null, cache);
    }
}

// The 3v3 arena's queues: a room opened from the arena (gkid 0) waits, keyed by ArenaGkid + the
// battleMatch row of its leader's level (the last whose min it reaches, as the client's GetMatch),
// until a room of as many players comes to the same match; the earlier room is the first side.
public partial class Battle
{
    public const uint ArenaGkid = 1u << 30;

    bool ArenaQueue(Stream stream, BattleRoom room)
    {
        long lv = Game.Num(game.RoleData(room.players[0].playerid)?["lv"]);
        var match = game.Table("battleMatch").LastOrDefault(m => lv >= Game.Num(m!["min"]));
        if (match == null)
        {
            Tell(stream, StartQueue + 1, 0, new byte[0]);
            return true;
        }
        uint gkid = ArenaGkid + (uint)Game.Num(match["id"]);
        Enqueue(stream, room, gkid);
        var queue = queues[gkid];
        var foe = queue.Select(t => t.room).FirstOrDefault(r => r != room && r.players.Count == room.players.Count);
        if (foe == null) return true;
        var taken = queue.Where(t => t.room == foe).Concat(queue.Where(t => t.room == room)).ToList();
        queue.RemoveAll(t => t.room == foe || t.room == room);
        Start(gkid, taken, foe.players.Count);
        return true;
    }
}
