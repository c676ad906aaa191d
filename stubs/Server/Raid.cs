// The union's raids and their auction: a member whose clubDuty row allows "raid" opens a
// clubRaidChapter for its cost in union points (from openLv, once the union reached its limit stage);
// the chapter's raid ({gkid, hp}) stands at one clubRaidStage whose boss (its first Monster) keeps
// the HP left. A member fights it as many times a day as its vip row's clubRaid; the damage of the
// fight's report comes off the boss, counts as the member's DKP and for the stage's damage record, and
// a boss killed moves the raid to the next stage and puts the stage's items into the union's loot.
// A bid on a loot is paid in DKP and must pass the floor of its clubRaidAuction row and the last bid.
using System.Globalization;
using System.Text.Json.Nodes;

public partial class Game
{
    readonly Dictionary<string, JsonObject> raidFirst = new(), raidMost = new();

    int BossHp(JsonObject stage) => MonsterHp(Num(stage["boss_list"]![0]));

    int MonsterHp(long id)
    {
        var boss = Row("Monster", id.ToString())!;
        var hp = boss["initAttr"]![0]!;
        double Value(string key) => double.Parse(hp[key]!.ToString(), CultureInfo.InvariantCulture);
        return (int)Math.Ceiling((Value("initValue") + Value("grow") * Num(boss["level"])) * 30);
    }

    JsonObject SetRaid(JsonObject club, JsonObject stage)
    {
        var raid = new JsonObject { ["gkid"] = Num(stage["id"]), ["hp"] = BossHp(stage) };
        (club["raid"] ??= new JsonObject())[Num(stage["story"]).ToString()] = raid;
        club["raidRec"] = Math.Max(Num(club["raidRec"]), Num(stage["id"]));
        return raid;
    }

    JsonObject RaidOpen(Role role, string cid)
    {
        var club = ClubOf(role);
        if (club == null) return Error(703, "ClubNotExist");
        if (!HasDuty(role, "raid")) return Error(706, "NoRight");
        var chapter = Row("clubRaidChapter", cid);
        if (chapter == null) return Error(719, "RaidNotExist");
        if (Num(role.Data["lv"]) < Num(chapter["openLv"])) return Error(607, "LevelLimit");
        if (Num(club["raidRec"]) < Num(chapter["limit"])) return Error(720, "RaidNotOpen");
        if (Num(club["point"]) < Num(chapter["cost"])) return Error(603, "NotEnoughItem");
        club["point"] = Num(club["point"]) - Num(chapter["cost"]);
        return Ok(SetRaid(club, Row("clubRaidStage", Num(chapter["stage"]![0]).ToString())!).DeepClone());
    }

    JsonObject RaidStart(Role role, string gkid)
    {
        var club = ClubOf(role);
        if (club == null) return Error(703, "ClubNotExist");
        var stage = Row("clubRaidStage", gkid);
        if (stage == null) return Error(719, "RaidNotExist");
        var story = Num(stage["story"]).ToString();
        var raid = club["raid"]?[story];
        if (raid == null || Num(raid["gkid"]) != Num(stage["id"]) || Num(raid["hp"]) <= 0) return Error(720, "RaidNotOpen");
        if (Num(role.Data["lv"]) < Num(Row("clubRaidChapter", story)?["joinLv"])) return Error(607, "LevelLimit");
        var counts = (role.Data["record"]!["dayClubRaid"] ??= new JsonObject()).AsObject();
        if (Num(counts[story]) >= Num(Row("vip", Num(role.Data["vip"]).ToString())?["clubRaid"])) return Error(721, "RaidTimesLimit");
        counts[story] = Num(counts[story]) + 1;
        role.Active["clubRaid"] = gkid;
        return Ok();
    }

    JsonObject RaidPlayers(JsonObject club, Role role, long dmg) => new JsonObject
    {
        ["name"] = club["name"]!.DeepClone(), ["icon"] = club["icon"]!.DeepClone(), ["time"] = Now, ["dmg"] = dmg,
        ["players"] = new JsonArray(FriendRow(role)),
    };

    // The fight's damage is the sum of the report's damage rows (FsDamageInfo) of the role's side.
    static long ReportDamage(string logs) => (JsonNode.Parse(logs is { Length: > 0 } ? logs : "{}")?["report"]?["player_list"]?.AsArray() ?? new JsonArray())
        .SelectMany(p => p!["skill_list"]!.AsArray()).SelectMany(s => s!["damage_list"]!.AsArray()).Sum(d => Num(d!["damage"]));

    JsonObject RaidResult(Role role, string gkid, string logs, JsonObject cache)
    {
        var club = ClubOf(role);
        if (club == null || (string)role.Active["clubRaid"] != gkid) return Error(719, "RaidNotExist");
        role.Active.Remove("clubRaid");
        var stage = Row("clubRaidStage", gkid)!;
        var raid = club["raid"]![Num(stage["story"]).ToString()]!.AsObject();
        long dmg = ReportDamage(logs);
        if (Num(raid["gkid"]) != Num(stage["id"])) dmg = 0;
        dmg = Math.Min(dmg, Num(raid["hp"]));
        raid["hp"] = Num(raid["hp"]) - dmg;
        role.Data["dkp"] = Num(role.Data["dkp"]) + dmg;
        if (dmg > Num(raidMost.GetValueOrDefault(gkid)?["dmg"])) raidMost[gkid] = RaidPlayers(club, role, dmg);
        var loot = new JsonArray();
        if (dmg > 0 && Num(raid["hp"]) == 0)
        {
            raidFirst.TryAdd(gkid, RaidPlayers(club, role, dmg));
            foreach (var item in stage["item"]!.AsArray())
            {
                var lot = new JsonObject { ["_id"] = NewId("l"), ["item"] = Num(item!["key"]), ["day"] = Today.ToString(), ["time"] = Now, ["bids"] = new JsonObject() };
                (club["loot"] ??= new JsonArray()).AsArray().Add(lot);
                loot.Add(LootRow(lot, role));
            }
            var next = Row("clubRaidStage", (Num(stage["id"]) + 1).ToString());
            if (next != null && Num(next["story"]) == Num(stage["story"])) raid = SetRaid(club, next);
        }
        return Ok(new JsonObject { ["raid"] = raid.DeepClone(), ["loot"] = loot }, cache);
    }

    JsonObject RaidRecord(string gkid) =>
        Ok(new JsonObject { ["first"] = raidFirst.GetValueOrDefault(gkid)?.DeepClone(), ["most"] = raidMost.GetValueOrDefault(gkid)?.DeepClone() });

    // A loot as the role sees it: its own bid, the number of bidders and the highest bid's dealer.
    JsonObject LootRow(JsonObject lot, Role role)
    {
        var bids = lot["bids"]!.AsObject();
        var top = bids.OrderByDescending(b => Num(b.Value)).FirstOrDefault();
        return new JsonObject
        {
            ["_id"] = lot["_id"]!.DeepClone(), ["item"] = lot["item"]!.DeepClone(), ["day"] = lot["day"]!.DeepClone(), ["time"] = lot["time"]!.DeepClone(),
            ["auction"] = new JsonObject { ["my"] = Num(bids[role.Uid]), ["all"] = bids.Count },
            ["dealer"] = top.Key == null ? null : new JsonObject { ["name"] = roles[top.Key].Data["name"]!.DeepClone(), ["price"] = Num(top.Value) },
        };
    }

    IEnumerable<JsonObject> Loot(Role role) => (ClubOf(role)?["loot"]?.AsArray() ?? new JsonArray()).Select(l => l!.AsObject());

    JsonObject LootData(Role role) => Ok(new JsonArray(Loot(role).Select(l => (JsonNode)LootRow(l, role)).ToArray()));

    // The bids made on the union's loot, ten a page from page 1.
    JsonObject LootLog(Role role, string page)
    {
        var rows = Loot(role).Where(l => l["bids"]!.AsObject().Count > 0).Select(l => (JsonNode)LootRow(l, role)).ToList();
        int p = Math.Max(1, int.TryParse(page, out int n) ? n : 1);
        return Ok(new JsonObject { ["page"] = p, ["pages"] = Math.Max(1, (rows.Count + 9) / 10), ["rows"] = new JsonArray(rows.Skip((p - 1) * 10).Take(10).ToArray()) });
    }

    // Raises the role's bid by value DKP: the bid must reach the row's floor and pass the last bid.
    JsonObject LootRaise(Role role, string key, string value)
    {
        var lot = Loot(role).FirstOrDefault(l => (string)l["_id"]! == key);
        if (lot == null) return Error(722, "LootNotExist");
        var bids = lot["bids"]!.AsObject();
        long raise = long.TryParse(value, out long v) ? v : 0, bid = Num(bids[role.Uid]) + raise;
        if (raise <= 0 || bid < Num(Row("clubRaidAuction", Num(lot["item"]).ToString())?["floor"]) || bids.Any(b => Num(b.Value) >= bid)) return Error(723, "BidTooLow");
        if (Num(role.Data["dkp"]) < raise) return Error(603, "NotEnoughItem");
        role.Data["dkp"] = Num(role.Data["dkp"]) - raise;
        bids[role.Uid] = bid;
        return Ok();
    }
}
