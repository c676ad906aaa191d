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
