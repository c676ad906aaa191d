// The bag and the shops: an item sold for its row's sell price, a usable item (a gift pack, itemBox
// row) opened for its contents, an item combined from its itemMakeList row's cost, and the
// refreshing markets, whose goods are drawn from the marketGoods rows of their shop (type) and kept
// for each role until the next refresh.
using System.Text.Json.Nodes;

public partial class Game
{
    // The goods on show, by role uid and shop id: [item, count, resource, price, bought, discount].
    readonly Dictionary<string, JsonArray> markets = new();

    JsonObject ItemSell(Role role, string id, int num, JsonObject cache)
    {
        var sell = Row("item", id)?["sell"];
        if (sell == null || Num(sell["a"]) <= 0) return Error(1001, "ItemCannotSell");
        if (!Spend(role, int.Parse(id), num, cache)) return Error(603, "NotEnoughItem");
        Grant(role, (int)Num(sell["i"]), (int)Num(sell["a"]) * num, cache);
        return Ok(null, cache);
    }

    // A batch recycle sells the bag's pieces (ekey, keys joined by commas) for their equipList rows
    // sell price; none is sold when one is not in the bag.
    JsonObject EquipSell(Role role, string keys, JsonObject cache)
    {
        var bag = role.Data["equip"]!.AsObject();
        var sold = keys.Split(',', StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
        if (sold.Count == 0 || sold.Any(k => !bag.ContainsKey(k))) return Error(601, "EquipNotExist");
        var deleted = (cache["equip_del"] ??= new JsonArray()).AsArray();
        foreach (var key in sold)
        {
            var sell = Row("equipList", Num(bag[key]!["id"]).ToString())?["sell"];
            if (sell != null) Grant(role, (int)Num(sell["i"]), (int)Num(sell["a"]), cache);
            bag.Remove(key);
            deleted.Add(key);
        }
        return Ok(null, cache);
    }

    // A use takes the item and its useSubItem (useSubNum each) and gives the pack's contents: all of
    // them (mode 2, GetAll) or one of them at random.
    JsonObject ItemUse(Role role, string id, int num, JsonObject cache)
    {
        var row = Row("item", id);
        var box = Row("itemBox", id);
        if (row == null || box == null || Num(row["use"]) <= 0) return Error(1002, "ItemCannotUse");
        long lv = Num(role.Data["lv"]);
        if (lv < Num(row["useMinLv"]) || (Num(row["useMaxLv"]) > 0 && lv > Num(row["useMaxLv"]))) return Error(1003, "ItemUseLvLimit");
        int.TryParse(row["useSubItem"]?.ToString(), out int sub);
        int subNum = sub > 0 ? (int)Num(row["useSubNum"]) * num : 0;
        if (Owned(role, int.Parse(id)) < num || Owned(role, sub) < subNum) return Error(603, "NotEnoughItem");
        Spend(role, int.Parse(id), num, cache);
        if (subNum > 0) Spend(role, sub, subNum, cache);
        var items = box["item"]!.AsArray();
        for (int i = 0; i < num; i++)
        {
            foreach (var item in Num(box["mode"]) == 2 ? items : new JsonArray(items[random.Next(items.Count)]!.DeepClone()))
                Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        }
        return Ok(null, cache);
    }

    // A combine makes num of an itemMakeList row's item from its cost (items and gold, each times
    // num); nothing is taken when one is short.
    JsonObject ItemMake(Role role, string id, int num, JsonObject cache)
    {
        var cost = Row("itemMakeList", id)?["cost"]?.AsArray();
        if (cost == null) return Error(1008, "ItemCannotMake");
        if (cost.Any(c => Owned(role, (int)Num(c!["i"])) < Num(c["a"]) * num)) return Error(603, "NotEnoughItem");
        foreach (var c in cost) Spend(role, (int)Num(c!["i"]), (int)Num(c["a"]) * num, cache);
        Grant(role, int.Parse(id), num, cache);
        return Ok(null, cache);
    }

    JsonArray MarketGoods(Role role, string shop, bool renew)
    {
        var key = role.Uid + "/" + shop;
        if (!renew && markets.TryGetValue(key, out var goods)) return goods;
        var pool = Table("marketGoods").Where(r => Num(r!["type"]).ToString() == shop).OrderBy(_ => random.Next()).Take(6);
        goods = new JsonArray(pool.Select(r => (JsonNode)new JsonArray(Num(r!["item"]), Num(r["num"]), Num(r["cost"]), Num(r["price"]), 0, Num(r["discount"]))).ToArray());
        return markets[key] = goods;
    }

    // The slot bought must still hold the goods the client saw (sign, the slot's numbers joined).
    JsonObject MarketBuy(Role role, string shop, int pos, string sign, JsonObject cache)
    {
        var goods = MarketGoods(role, shop, false);
        var slot = pos >= 0 && pos < goods.Count ? goods[pos]!.AsArray() : null;
        if (slot == null || string.Join(",", slot.Select(Num)) != sign || Num(slot[4]) == 1) return Error(1004, "ShopItemRefreshHint");
        long discount = Num(slot[5]);
        int price = (int)Math.Floor(Num(slot[3]) * (discount > 0 ? discount * .1 : 1));
        if (!Spend(role, (int)Num(slot[2]), price, cache)) return Error(603, "NotEnoughItem");
        Grant(role, (int)Num(slot[0]), (int)Num(slot[1]), cache);
        slot[4] = 1;
        return Ok(pos, cache);
    }

    // The n-th refresh of the day costs marketRefresh row shop * 1000 + n (the shop's last row past
    // them), as many times as its refnum.
    JsonObject MarketRefresh(Role role, string shop, JsonObject cache)
    {
        var record = (role.Data["record"]!["market"] ??= new JsonObject()).AsObject();
        long times = Num(record[shop]);
        var rows = Table("marketRefresh").Where(r => Num(r!["type"]).ToString() == shop).ToList();
        var row = Row("marketRefresh", (long.Parse(shop) * 1000 + times + 1).ToString()) ?? rows.LastOrDefault()?.AsObject();
        if (row == null || times >= Num(row["refnum"])) return Error(1005, "ShopRefreshLimit");
        if (!Spend(role, (int)Num(row["item"]), (int)Num(row["num"]), cache)) return Error(603, "NotEnoughItem");
        record[shop] = times + 1;
        return Ok(MarketGoods(role, shop, true).DeepClone(), cache);
    }

    // The first charge's rewards (rewardFPay rows: item id and num), once, after a payment; no
    // payment completes here, so the role's payment record stays empty and this is refused.
    JsonObject FirstPayReward(Role role, JsonObject cache)
    {
        if (role.Data["payment"] is not JsonObject paid || paid.Count == 0) return Error(1006, "FirstPayNotCharged");
        var reward = role.Data["reward"]!.AsObject();
        if (reward.ContainsKey("FPay")) return Error(1007, "RewardReceived");
        reward["FPay"] = 1;
        foreach (var row in Table("rewardFPay")) Grant(role, (int)Num(row!["id"]), (int)Num(row["num"]), cache);
        return Ok(null, cache);
    }
}
