// The diamond shop and the charge rewards: the gift packs (shopGift rows, which only the server
// stand-in reads) listed and bought within their level, VIP and buy limits; a month card's daily
// diamonds (payweal rows) claimed once a day while it lasts, which no unpaid role has.
using System.Text.Json.Nodes;

public partial class Game
{
    JsonObject ShopList() => Ok(new JsonArray(Table("shopGift").Select(r => r!.DeepClone()).ToArray()));

    JsonObject ShopBuy(Role role, string id, int num, JsonObject cache)
    {
        var row = Table("shopGift").FirstOrDefault(r => r!["_id"]!.ToString() == id);
        if (row == null || Num(row["stat"]) <= 0) return Error(701, "GiftNotExist");
        if (Num(role.Data["lv"]) < Num(row["LLv"])) return Error(607, "LevelLimit");
        if (Num(role.Data["vip"]) < Num(row["LVip"])) return Error(608, "VipLimit");
        var record = role.Data["record"]!.AsObject();
        var day = (record["shop"] ??= new JsonObject()).AsObject();
        var total = (role.Data["shop"] ??= new JsonObject()).AsObject();
        if ((Num(row["LDay"]) > 0 && Num(day[id]) + num > Num(row["LDay"])) || (Num(row["LTot"]) > 0 && Num(total[id]) + num > Num(row["LTot"]))) return Error(609, "ShopBuyLimit");
        if (!Spend(role, 10001, (int)Num(row["price"]) * num, cache)) return Error(603, "NotEnoughItem");
        var item = row["item"]!.ToString().Split(',');
        for (int i = 0; i + 2 < item.Length; i += 3) Grant(role, int.Parse(item[i + 1]), int.Parse(item[i + 2]) * num, cache);
        day[id] = Num(day[id]) + num;
        total[id] = Num(total[id]) + num;
        return Ok(null, cache);
    }

    // A month card bought (role payweal: its time) gives its DItem once a day until ttl days pass.
    JsonObject MonthCardReceive(Role role, string id, JsonObject cache)
    {
        var row = Row("payweal", id);
        long bought = Num(role.Data["payweal"]?[id]);
        if (row == null || bought == 0 || (Num(row["ttl"]) > 0 && Now > bought + Num(row["ttl"]) * 86400000)) return Error(1008, "MonthCardNotBuy");
        var record = (role.Data["record"]!["payweal"] ??= new JsonObject()).AsObject();
        if (Num(record[id]) > 0) return Error(1007, "RewardReceived");
        record[id] = 1;
        Grant(role, (int)Num(row["DItem"]!["key"]), (int)Num(row["DItem"]!["num"]), cache);
        return Ok(null, cache);
    }
}

public partial class Game
{
    // The growth fund: bought once for the base row FundPrice diamonds from VIP FundVipLimit (the
    // role's fundbuy its time); each rewardFund row (id the level it needs) is then claimed once.
    JsonObject FundBuy(Role role, JsonObject cache)
    {
        if (Num(role.Data["fundbuy"]) > 0) return Error(1009, "FundBought");
        if (Num(role.Data["vip"]) < Num(Row("base", "FundVipLimit")?["val"])) return Error(608, "VipLimit");
        if (!Spend(role, 10001, (int)Num(Row("base", "FundPrice")?["val"]), cache)) return Error(603, "NotEnoughItem");
        SetValue(role, "fundbuy", Now, cache);
        return Ok(null, cache);
    }

    JsonObject FundRepay(Role role, string id, JsonObject cache)
    {
        var row = Row("rewardFund", id);
        var log = (role.Data["fundlog"] ??= new JsonArray()).AsArray();
        if (row == null) return Error(1103, "RewardNotExist");
        if (Num(role.Data["fundbuy"]) == 0 || Num(role.Data["lv"]) < Num(row["id"])) return Error(1104, "RewardNotTime");
        if (log.Any(l => Num(l) == Num(row["id"]))) return Error(1105, "RewardReceived");
        log.Add(Num(row["id"]));
        foreach (var item in row["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(null, cache);
    }

    // The day's VIP points: the rewardVipExp row of the continuous login (the last past them), up to
    // the base row VIPPointsLimit in all beside the diamonds bought (achievement 1002), raise vipExp and with it the VIP level its vip row reaches.
    JsonObject VipExpReward(Role role, JsonObject cache)
    {
        var record = role.Data["record"]!.AsObject();
        if (Num(record["dayVipExp"]) > 0) return Error(1105, "RewardReceived");
        var rows = Table("rewardVipExp");
        var achieve = role.Data["achieve"]!;
        long login = Math.Clamp(Num(achieve[role.Uid + "-1004"]), 1, rows.Count);
        long earned = Num(role.Data["vipExp"]) - Num(achieve[role.Uid + "-1002"]);
        long points = Math.Max(0, Math.Min(Num(Row("rewardVipExp", login.ToString())?["val"]), Num(Row("base", "VIPPointsLimit")?["val"]) - earned));
        record["dayVipExp"] = 1;
        role.Data["vipExp"] = Num(role.Data["vipExp"]) + points;
        var add = (cache["info_add"] ??= new JsonObject()).AsObject();
        add["vipExp"] = points;
        long vip = Table("vip").Where(r => Num(r!["rmb"]) <= Num(role.Data["vipExp"])).Select(r => Num(r!["id"])).DefaultIfEmpty(0).Max();
        if (vip > Num(role.Data["vip"])) SetValue(role, "vip", vip, cache);
        return Ok(null, cache);
    }
}

public partial class Game
{
    // The treasure draws: a drawGroup row pays its gold (gbCost) or diamonds (zbCost), or nothing when
    // its type's drawBase row still has a free draw and its cd minutes have passed since the last
    // one, and draws sureItem num picks from the DrawGroupView pool of its treasure (types 1-2
    // gold, 3-4 diamond).
    JsonObject Draw(Role role, string id, JsonObject cache)
    {
        var row = Row("drawGroup", id);
        if (row == null) return Error(1201, "DrawNotExist");
        var type = Num(row["type"]).ToString();
        var drawBase = Row("drawBase", type);
        var last = (role.Data["freeDraw"] ??= new JsonObject()).AsObject();
        var used = (role.Data["record"]!["freeDraw"] ??= new JsonObject()).AsObject();
        bool free = drawBase != null && Num(used[type]) < Num(drawBase["free"]) && Now >= Num(last[type]) + Num(drawBase["cd"]) * 60000;
        if (free)
        {
            // The client reads these times as doubles, so they keep a decimal point.
            last[type] = JsonNode.Parse(Now + ".0");
            used[type] = Num(used[type]) + 1;
        }
        else if (!Spend(role, Num(row["gbCost"]) > 0 ? 10002 : 10001, (int)Math.Max(Num(row["gbCost"]), Num(row["zbCost"])), cache)) return Error(603, "NotEnoughItem");
        var pool = Row("DrawGroupView", ((Num(row["type"]) + 1) / 2).ToString())!["Coll"]!.AsArray();
        var reward = new JsonArray();
        for (int i = 0; i < Num(row["sureItem"]![0]!["num"]); i++)
        {
            var pick = pool[random.Next(pool.Count)]!;
            Grant(role, (int)Num(pick["key"]), (int)Num(pick["count"]), cache);
            reward.Add(new JsonObject { ["id"] = Num(pick["key"]), ["num"] = Num(pick["count"]) });
        }
        return Ok(new JsonObject { ["free"] = free, ["time"] = last[type]?.DeepClone() ?? JsonNode.Parse("0.0"), ["reward"] = reward }, cache);
    }
}
