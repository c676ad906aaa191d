// The game requests of a checked-in role, answered from the role's data: mail (read, attachments
// claimed once, deleted), settings, and what the role owns changing through Grant and Spend, which
// also write the reply's cache.
using System.Text.Json.Nodes;

public partial class Game
{
    public string UidByCookie(string cookie) => roles.Values.FirstOrDefault(r => r.Cookie != null && r.Cookie == cookie)?.Uid;

    JsonObject Play(Role role, string path, Func<string, string> arg)
    {
        var cache = new JsonObject();
        switch (path)
        {
            case "/user/guide":
                role.Data["guide"] = arg("guide");
                return Ok();
            case "/user/setting":
                role.Data["setting"] = JsonNode.Parse(arg("setting") is { Length: > 0 } s ? s : "{}");
                return Ok();
            case "/data/attr":
            {
                var asked = arg("uid").Split(',').Where(roles.ContainsKey).Select(u => roles[u]).ToArray();
                foreach (var r in asked) r.Data["attr"] = ClassAttr(r);
                return Ok(new JsonArray(asked.Select(r => (JsonNode)r.Data.DeepClone()).ToArray()));
            }
            case "/game/userData":
                return Ok(new JsonArray(arg("uid").Split(',').Where(roles.ContainsKey).Select(u => (JsonNode)FriendRow(roles[u])).ToArray()));
            case "/user/search":
            {
                var found = roles.Values.FirstOrDefault(r => (string)r.Data["name"]! == arg("name"));
                return Ok(found == null ? null : FriendRow(found));
            }
            case "/friend/recommend":
                return Ok(new JsonArray(roles.Values.Where(r => r != role && r.Sid == role.Sid && !role.Friends.Contains(r.Uid)).Take(10).Select(r => (JsonNode)FriendRow(r)).ToArray()));
            case "/friend/rows":
                return Ok(new JsonArray(role.Friends.Select(u => (JsonNode)FriendSimple(roles[u], 1)).Concat(role.Applies.Select(u => (JsonNode)FriendSimple(roles[u], 0))).ToArray()));
            case "/friend/applyByUid":
            {
                if (!roles.TryGetValue(arg("fid"), out var target) || target == role) return Error(501, "RoleNotExist");
                if (!target.Friends.Contains(role.Uid) && target.Applies.Add(role.Uid)) Push.Send(target.Uid, "friend", FriendSimple(role, 0));
                return Ok();
            }
            case "/friend/applyHandle":
            {
                // No id refuses every request at once.
                if (arg("fid") == "" && arg("favor") == "0")
                {
                    role.Applies.Clear();
                    return Ok();
                }
                if (!roles.TryGetValue(arg("fid"), out var from) || !role.Applies.Remove(from.Uid)) return Error(502, "ApplyNotExist");
                if (arg("favor") == "1")
                {
                    role.Friends.Add(from.Uid);
                    from.Friends.Add(role.Uid);
                    Push.Send(from.Uid, "friend", FriendSimple(role, 1));
                }
                return Ok();
            }
            case "/friend/del":
            {
                role.Friends.Remove(arg("fid"));
                if (roles.TryGetValue(arg("fid"), out var other) && other.Friends.Remove(role.Uid)) Push.Send(other.Uid, "friend", FriendSimple(role, 2));
                return Ok();
            }
            case "/stage/start":
                return StageStart(role, arg("id"), cache);
            case "/stage/result":
                return StageResult(role, arg("id"), arg("logs"), cache);
            case "/equip/levelup":
                return EquipLevelUp(role, arg("ekey"), arg("insured") == "1", cache);
            case "/market/arena":
            case "/market/exchange":
                return Exchange(role, path == "/market/arena" ? "marketArena" : "exchangeList", arg(path == "/market/arena" ? "id" : "eid"), (int)Math.Max(1, Num(JsonValue.Create(arg("num") is { Length: > 0 } n ? n : "1"))), cache);
            case "/market/money":
                return BuyMoney(role, arg("id"), (int)Math.Max(1, Num(JsonValue.Create(arg("num") is { Length: > 0 } n2 ? n2 : "1"))), cache);
            case "/active/limitGif/data":
            {
                // Today's limited gift, one of the LimitGift rows by day, with the charge row (its val) that
                // it goes with; it is bought through payment, which never completes here, so it stays unused.
                var gifts = Table("LimitGift");
                if (gifts.Count == 0) return Error(701, "GiftNotExist");
                var gift = gifts[(int)(Now / 86400000 % gifts.Count)]!;
                var items = new JsonArray((gift["item"]?.AsArray() ?? new JsonArray()).Select(i => (JsonNode)new JsonObject { ["id"] = Num(i), ["num"] = Num(gift["val"]) }).ToArray());
                return Ok(new JsonObject { ["id"] = Num(gift["id"]), ["use"] = 0, ["chargeItem"] = Num(gift["val"]), ["item"] = items });
            }
            case "/task/list":
                return Ok(role.Data["task"]!.DeepClone());
            case "/task/submit":
                return TaskSubmit(role, arg("id"), cache);
            case "/mail/rows":
                return Ok(new JsonObject { ["rows"] = new JsonArray(role.Mails.Select(m => (JsonNode)m.DeepClone()).ToArray()) });
            case "/mail/info":
            {
                var mail = role.Mails.FirstOrDefault(m => (string)m["_id"]! == arg("id"));
                if (mail == null) return Error(401, "MailNotExist");
                if ((int)Num(mail["flag"]) == 0) mail["flag"] = HasAttachment(mail) ? 1 : 2;
                var info = mail.DeepClone().AsObject();
                info["stat"] = (int)Num(mail["flag"]);
                info["savLoacal"] = false;
                return Ok(info);
            }
            case "/mail/attr":
            {
                var mail = role.Mails.FirstOrDefault(m => (string)m["_id"]! == arg("id"));
                if (mail == null) return Error(401, "MailNotExist");
                if (!HasAttachment(mail) || (int)Num(mail["flag"]) >= 2) return Error(402, "MailClaimed");
                Claim(role, mail, cache);
                return Ok(null, cache);
            }
            case "/mail/fast":
            {
                var claimed = new JsonArray();
                foreach (var mail in role.Mails.Where(m => HasAttachment(m) && Num(m["flag"]) < 2))
                {
                    Claim(role, mail, cache);
                    claimed.Add((string)mail["_id"]!);
                }
                return Ok(claimed, cache);
            }
            case "/mail/clear":
                role.Mails.RemoveAll(m => (arg("id") == "all" || (string)m["_id"]! == arg("id")) && (!HasAttachment(m) || Num(m["flag"]) >= 2));
                return Ok();
            // 17 the main page
            case "/game/online":
                return OnlineList(role, int.TryParse(arg("size"), out int size) ? size : 0);
            // 18 session, relogin, notifications
            // 19 the player's own pages
            case "/reward/code":
                return RewardCode(role, arg("key"), cache);
            case "/skin/frame":
                return HeadFrame(role, arg("id"));
            case "/title/select":
                return TitleSelect(role, arg("id"), arg("pos"));
            // 20 equipment
            case "/equip/equip":
                return Wear(role, arg("ekey"), arg("exchange") == "1", cache);
            case "/equip/evolve":
                return Evolve(role, arg("ekey"), arg("cekey") ?? "", cache);
            case "/equip/inhert":
                return Inherit(role, arg("sekey"), arg("tekey"), cache);
            case "/equip/randAttr":
                return RandAttr(role, arg("ekey"), arg("wid"), cache);
            case "/equip/powerup":
                return PowerUp(role, arg("ekey"), Math.Max(1, int.TryParse(arg("num"), out int jgNum) ? jgNum : 1), cache);
            case "/enchant/enchant":
                return Enchant(role, arg("pos"), arg("zb") == "1", cache);
            case "/gem/embed":
                return GemEmbed(role, arg("id"), arg("pos"), cache);
            case "/gem/make":
                return GemMake(role, arg("id"), cache);
            case "/gem/remove":
                return GemRemove(role, arg("equ"), cache);
            // 21 runes, skills, talents, elements, ambit
            case "/element/level":
                return ElementLevel(role, arg("id"), cache);
            case "/skill/level":
                return SkillLevel(role, int.Parse(arg("pos")), int.TryParse(arg("num"), out int times) ? times : 1, cache);
            case "/skill/fuwen":
                return SkillFuwen(role, arg("id"), cache);
            case "/skill/reset":
                return SkillReset(role, cache);
            case "/skill/data":
                return Ok(role.Data.DeepClone());
            case "/talent/select":
                return TalentSelect(role, arg("id"), arg("pos"), cache);
            case "/talent/start":
                return TalentStart(role, arg("pos"), cache);
            case "/rune/equip":
                return RuneEquip(role, arg("ekey"), arg("pos"), cache);
            case "/rune/rankUp":
                return RuneRankUp(role, arg("ekey"), cache);
            case "/ambit/zhufu":
                return AmbitZhufu(role, int.TryParse(arg("num"), out int blessings) ? blessings : 0, cache);
            case "/ambit/start":
                return AmbitStart(role, cache);
            // 22 wings, medals, honour, companions
            case "/wing/levelup":
                return WingLevelUp(role, cache);
            case "/wing/select":
                return WingSelect(role, arg("id"), cache);
            case "/honor/attr":
                return HonorAttr(role, arg("data"), cache);
            case "/honor/reset":
                return HonorReset(role, cache);
            case "/pet/unlock":
                return PetUnlock(role, arg("id"), cache);
            case "/pet/levelup":
                return PetLevelUp(role, arg("id"), (int)Math.Max(1, Num(JsonValue.Create(arg("num") is { Length: > 0 } pn ? pn : "1"))), cache);
            case "/pet/rankup":
                return PetRankUp(role, arg("id"), cache);
            case "/pet/set":
                return PetSet(role, arg("ids"), cache);
            case "/soul/collect":
                return SoulCollect(role, arg("id"), int.TryParse(arg("num"), out int souls) ? souls : 0, cache);
            // 23 items, shops, charging
            case "/item/sell":
                return ItemSell(role, arg("id"), (int)Math.Max(1, Num(JsonValue.Create(arg("num") is { Length: > 0 } n3 ? n3 : "1"))), cache);
            case "/item/use":
                return ItemUse(role, arg("id"), (int)Math.Max(1, Num(JsonValue.Create(arg("num") is { Length: > 0 } n4 ? n4 : "1"))), cache);
            case "/market/list":
                return Ok(MarketGoods(role, arg("id"), false).DeepClone());
            case "/market/buy":
                return MarketBuy(role, arg("id"), int.TryParse(arg("pos"), out int pos) ? pos : -1, arg("sign"), cache);
            case "/market/ref":
                return MarketRefresh(role, arg("id"), cache);
            case "/reward/FPay":
                return FirstPayReward(role, cache);
            case "/shop/list":
                return ShopList();
            case "/shop/buy":
                return ShopBuy(role, arg("id"), (int)Math.Max(1, Num(JsonValue.Create(arg("num") is { Length: > 0 } n5 ? n5 : "1"))), cache);
            case "/shop/yueka":
                return MonthCardReceive(role, arg("id"), cache);
            case "/fund/buy":
                return FundBuy(role, cache);
            case "/fund/repay":
                return FundRepay(role, arg("id"), cache);
            case "/reward/vipExp":
                return VipExpReward(role, cache);
            case "/shop/draw":
                return Draw(role, arg("id"), cache);
            case "/equip/sell":
                return EquipSell(role, arg("ekey"), cache);
            case "/market/make":
                return ItemMake(role, arg("id"), (int)Math.Max(1, Num(JsonValue.Create(arg("num") is { Length: > 0 } n6 ? n6 : "1"))), cache);
            // 24 activities
            case "/reward/data":
                return RewardData(role);
            case "/reward/CLogin":
                return SignIn(role, cache);
            case "/reward/online":
                return OnlineReward(role, arg("id"), cache);
            case "/active/rows":
                return ActiveRows(role);
            case "/active/fetch":
                return ActiveFetch(role, arg("id"), arg("k"), cache);
            case "/active/carnival/task":
                return CarnivalTask(role, arg("id"), cache);
            case "/active/carnival/step":
                return CarnivalStep(role, arg("id"), cache);
            case "/story/wish":
                return StoryWish(role, arg("id"), cache);
            case "/active/vipDayAward/submit":
                return VipDayAward(role, cache);
            case "/active/spin/submit":
                return Spin(role, arg("num"), cache);
            case "/active/arenaKing/submit":
                return TrialReward(role, arg("k"), cache);
            // 25 chat, friends, mail
            case "/chat/list":
                return ChatList(role);
            case "/active/invite/sign":
                return InviteSign(role, arg("uid"), cache);
            case "/active/invite/speed":
                return InviteSpeed(role, arg("id"));
            case "/active/invite/submit":
                return InviteSubmit(role, arg("id"), cache);
            // 26 the union
            case "/club/Main/list":
                return ClubList(null);
            case "/club/Main/search":
                return ClubList(arg("name") ?? "");
            case "/club/Main/create":
                return ClubCreate(role, arg("name"), arg("icon"), cache);
            case "/club/Main/data":
                return ClubData(role);
            case "/club/Main/member":
                return ClubMembers(role);
            case "/club/Apply/applyCreate":
                return ClubApply(role, arg("id"));
            case "/club/Apply/applyList":
                return ClubApplyList(role);
            case "/club/Apply/applyRemove":
                return ClubApplyAnswer(role, arg("userid"), arg("accept") == "1");
            case "/club/Apply/applyClear":
                if (!HasDuty(role, "apply")) return Error(706, "NoRight");
                ClubOf(role)!["applies"] = new JsonArray();
                return Ok();
            case "/club/Manage/duty":
                return ClubDuty(role, arg("userid"), arg("level"));
            case "/club/Manage/resign":
                return ClubResign(role, arg("userid"));
            case "/club/Manage/expel":
                return ClubExpel(role, arg("userid"));
            case "/club/Manage/quit":
                return ClubQuit(role);
            case "/club/Manage/news":
                return ClubNews(role, arg("msg"));
            case "/club/Manage/mail":
                return ClubMail(role, arg("title"), arg("content"));
            case "/club/Award/pray":
                return ClubPray(role, arg("id"), cache);
            case "/club/Award/praylogs":
                return Ok(ClubOf(role)?["prays"]?.DeepClone() ?? new JsonArray());
            case "/club/Task/data":
                return ClubTaskData(role, arg("refresh") == "1", cache);
            case "/club/Task/start":
                return ClubTaskStart(role, arg("id"), arg("user"));
            case "/club/Task/result":
                return ClubTaskResult(role, cache);
            case "/club/Task/reward":
                return ClubTaskReward(role, arg("id"), cache);
            // 27 union raids, auction, point war
            case "/club/Raid/open":
                return RaidOpen(role, arg("cid"));
            case "/club/Raid/start":
                return RaidStart(role, arg("gkid"));
            case "/club/Raid/result":
                return RaidResult(role, arg("gkid"), arg("logs"), cache);
            case "/club/Raid/record":
                return RaidRecord(arg("gkid"));
            case "/club/Raid/lootData":
                return LootData(role);
            case "/club/Raid/lootLog":
                return LootLog(role, arg("page"));
            case "/club/Raid/lootRaise":
                return LootRaise(role, arg("key"), arg("value"));
            case "/club/Raid/dkpInfo":
                return Ok(Num(role.Data["dkp"]));
            case "/club/Arena/data":
                return PointData(role);
            case "/club/Arena/sort":
                return PointSort(arg("point"), int.Parse(arg("start")), int.Parse(arg("end")));
            case "/club/Arena/report":
                return PointReport(role, arg("key"), arg("logs"), cache);
            case "/club/Arena/daily":
                return PointDaily(role, arg("id"), cache);
            case "/club/Arena/reward":
                return PointAward(role, arg("id"), cache);
            // 28 adventure stages, world tree, world boss
            case "/stage/info":
                return StageInfo(role, arg("id"));
            case "/stage/award":
                return StageAward(role, arg("id"), arg("star"), cache);
            case "/stage/fast":
                return StageFast(role, arg("id"), Math.Max(1, int.Parse(arg("num") is { Length: > 0 } fastNum ? fastNum : "1")), cache);
            case "/stage/reset":
                return StageReset(role, arg("id"), cache);
            case "/wtree/start":
                return WtreeStart(role, arg("id"), arg("level"), cache);
            case "/wtree/result":
                return WtreeResult(role, arg("id"), arg("level"), cache);
            case "/worldBoss/data":
                return WorldBossData(role, arg("id"));
            case "/worldBoss/start":
                return WorldBossStart(role, arg("id"), arg("reborn") == "1", cache);
            case "/worldBoss/result":
                return WorldBossResult(role, arg("id"), arg("logs"), cache);
            case "/worldBoss/buff":
                return WorldBossBuff(role, cache);
            case "/stage/lots":
                return StageLots(role, cache);
            case "/event/data":
                return EventData(role);
            case "/event/start":
                return EventStart(role, arg("id"), cache);
            case "/event/result":
                return EventResult(role, arg("id"), arg("logs"), cache);
            // 29 team rooms, battlefield
            case "/room/page":
                return RoomPage(int.Parse(arg("page")), int.Parse(arg("size")), arg("type"), arg("gkid"));
            case "/room/add":
                return RoomAdd(role, arg("room"), int.Parse(arg("type")), int.Parse(arg("gkid")), int.Parse(arg("num")));
            case "/room/check":
                return RoomCheck(arg("tuid"));
            case "/room/delete":
                boardRooms.Remove(role.Uid);
                return Ok();
            case "/battleField/battleResult":
                return FieldResult(role, arg("key"), arg("logs"), cache);
            // 30 arena, ladder, rankings
            case "/data/sort":
                return Ranking(role, arg("key"), int.Parse(arg("start")), int.Parse(arg("end")));
            case "/data/clubapSort":
                return ClubRanking(role, int.Parse(arg("start")), int.Parse(arg("end")));
            case "/arena/data":
                return ArenaData(role);
            case "/arena/reward":
                return ArenaReward(role, cache);
            case "/arena/robot":
                return ArenaRobot(role, arg("logs"));
            case "/arena/report":
                return ArenaReport(role, arg("key"), arg("logs"), cache);
            case "/ladder/data":
                return LadderData(role);
            case "/ladder/start":
                return LadderStart(role, arg("userid"), cache);
            case "/ladder/result":
                return LadderResult(role, arg("logs"), cache);
            case "/ladder/clearcd":
                return LadderClearCd(role, cache);
            case "/juedou/player":
                return Ok(JueDouOgre(role).DeepClone());
            case "/juedou/buff":
                return JueDouBuff(role, int.Parse(arg("i")), cache);
            case "/juedou/start":
                return JueDouStart(role);
            case "/juedou/result":
                return JueDouResult(role, arg("logs"), cache);
            case "/juedou/rbox":
                return JueDouBox(role, cache);
            // 31 guide, tasks, achievements
            case "/daytask/submit":
                return DayTaskSubmit(role, arg("id"), cache);
            case "/achieve/submit":
                return AchieveSubmit(role, arg("id"), cache);
            // 32 debug tools and logs
        }
        // What no handler above keeps: the role has none of it yet (data/empty.json gives the reply's
        // empty list, table or value by path).
        return Ok(empty[path]?.DeepClone());
    }

    // The role's attribute rows [flat, percent], as many as the seed gives: its class's initial
    // attributes grown with its level (initValue + grow * lv).
    JsonArray ClassAttr(Role role)
    {
        var rows = new JsonArray(role.Data["attr"]!.AsArray().Select(_ => (JsonNode)new JsonArray(0, 0)).ToArray());
        foreach (var a in Row("NClass", Num(role.Data["zhiye"]).ToString())?["initAttr"]?.AsArray() ?? new JsonArray())
        {
            int id = (int)Num(a!["id"]);
            if (id < rows.Count) rows[id]![0] = (long)(double.Parse(a["initValue"]!.ToString(), System.Globalization.CultureInfo.InvariantCulture) + double.Parse(a["grow"]!.ToString(), System.Globalization.CultureInfo.InvariantCulture) * Num(role.Data["lv"]));
        }
        return rows;
    }

    JsonObject FriendRow(Role r) => new JsonObject
    {
        ["_id"] = r.Uid, ["name"] = r.Data["name"]!.DeepClone(), ["zhiye"] = r.Data["zhiye"]!.DeepClone(), ["lv"] = r.Data["lv"]!.DeepClone(),
        ["vip"] = r.Data["vip"]!.DeepClone(), ["ap"] = r.Data["ap"]!.DeepClone(), ["online"] = r.Online, ["club"] = r.Data["club"]?.DeepClone(),
        ["wing"] = r.Data["wing"]?.DeepClone(), ["skin"] = r.Data["skin"]?.DeepClone(), ["TUse"] = r.Data["TUse"]?.DeepClone(), ["EPos"] = r.Data["EPos"]?.DeepClone(),
    };

    static JsonObject FriendSimple(Role r, int favor) => new JsonObject { ["uid"] = r.Uid, ["favor"] = favor, ["name"] = r.Data["name"]!.DeepClone(), ["time"] = Now, ["online"] = r.Online };

    // The equipment's level-up row is equipLv[lvlupType * 100 + lv] (as the client looks it up): it
    // costs its items and gbCost gold (and its insure item when insured); it succeeds at rate percent,
    // else the level falls to failLv unless insured.
    JsonObject EquipLevelUp(Role role, string key, bool insured, JsonObject cache)
    {
        var (equip, cacheKey, name) = Piece(role, key);
        if (equip == null) return Error(601, "EquipNotExist");
        var info = Row("equipList", Num(equip["id"]).ToString());
        var lv = (int)Num(equip["lv"]);
        if (info == null || lv >= Num(info["lvLimit"])) return Error(602, "EquipMaxLevel");
        var row = Row("equipLv", (Num(info["lvlupType"]) * 100 + lv).ToString());
        if (row == null) return Error(602, "EquipMaxLevel");
        var costs = (row["cost"]?.AsArray() ?? new JsonArray()).Select(c => (id: (int)Num(c!["i"]), n: (int)Num(c["a"]))).ToList();
        costs.Add((10002, (int)Num(row["gbCost"])));
        if (insured && row["insure"] is JsonObject insure) costs.Add(((int)Num(insure["i"]), (int)Num(insure["a"])));
        if (costs.Any(c => Owned(role, c.id) < c.n)) return Error(603, "NotEnoughItem");
        foreach (var c in costs) Spend(role, c.id, c.n, cache);
        if (random.Next(100) < Num(row["rate"]))
        {
            lv++;
            Count(role, "equipLv", 1, cache);
        }
        else if (!insured) lv = Math.Min(lv, (int)Num(row["failLv"]));
        equip["lv"] = lv;
        cache[cacheKey] = new JsonObject { [name] = equip.DeepClone() };
        return Ok(lv, cache);
    }

    // A fixed exchange: the row's sub (or cost) is paid num times and its add (or item) given num times.
    JsonObject Exchange(Role role, string table, string id, int num, JsonObject cache)
    {
        var row = Row(table, id);
        if (row == null) return Error(604, "GoodsNotExist");
        static IEnumerable<(int id, int n)> Pairs(JsonNode node) => node is JsonArray list
            ? list.Select(p => ((int)Num(p!["id"] ?? p["i"]), (int)Num(p["num"] ?? p["a"])))
            : node is JsonObject one ? new[] { ((int)Num(one["i"]), (int)Num(one["a"])) } : Enumerable.Empty<(int, int)>();
        var pay = Pairs(row["sub"] ?? row["cost"]).ToList();
        if (pay.Any(p => Owned(role, p.id) < (long)p.n * num)) return Error(603, "NotEnoughItem");
        foreach (var p in pay) Spend(role, p.id, p.n * num, cache);
        foreach (var g in Pairs(row["add"] ?? row["item"])) Grant(role, g.id, g.n * num, cache);
        return Ok(id, cache);
    }

    // Buys gold, power or arena challenges with diamonds: the i-th buy of the day costs and gives
    // what marketMoney row min(i, last) says for it ([diamonds, amount]), as many times a day as
    // the role's vip row allows; the day's count is the record's buy<id>.
    JsonObject BuyMoney(Role role, string id, int num, JsonObject cache)
    {
        var rows = Table("marketMoney");
        var record = role.Data["record"]!.AsObject();
        var counter = "buy" + id;
        var gives = new Dictionary<string, int> { ["gold"] = 10002, ["power"] = 10004 };
        var vip = Row("vip", Num(role.Data["vip"]).ToString());
        // A batch sells the buys that are left under the VIP level's cap.
        if (vip?[id] != null) num = (int)Math.Min(num, Num(vip[id]) - Num(record[counter]));
        if (rows.Count == 0 || num <= 0) return Error(801, "BuyTimesLimit");
        var bought = new JsonArray();
        for (int i = 0; i < num; i++)
        {
            var price = rows[(int)Math.Min(Num(record[counter]), rows.Count - 1)]![id]!.AsArray();
            if (!Spend(role, 10001, (int)Num(price[0]), cache)) break;
            int amount = price.Count > 1 ? (int)Num(price[1]) : 0;
            if (gives.TryGetValue(id, out int item)) Grant(role, item, amount, cache);
            Count(role, "buy" + id, 1, cache);
            record[counter] = Num(record[counter]) + 1;
            var changed = (cache["record"] ??= new JsonObject()).AsObject();
            changed[counter] = Num(changed[counter]) + 1;
            bought.Add(new JsonObject { ["c"] = Num(price[0]), ["p"] = 1, ["v"] = amount });
        }
        return bought.Count == 0 ? Error(603, "NotEnoughItem") : Ok(bought, cache);
    }

    static readonly Random random = new();

    static bool HasAttachment(JsonObject mail) => mail["attr"] is JsonArray attr && attr.Count > 0;

    void Claim(Role role, JsonObject mail, JsonObject cache)
    {
        foreach (var pair in mail["attr"]!.AsArray())
        {
            Grant(role, (int)Num(pair![0]), (int)Num(pair[1]), cache);
        }
        mail["flag"] = 2;
    }

    // Adds count of an item to the role: a currency or value named in the static data's cmaps table
    // goes to the role's value of that name (cache info_add), anything else to its items (item_add);
    // experience may raise the role's level.
    public void Grant(Role role, int id, int count, JsonObject cache)
    {
        Change(role, id, count, cache, "info_add", "item_add");
        if (ValueName(id) == "exp") LevelUp(role, cache);
    }

    // Takes count of an item from the role, false (and nothing taken) when it has less.
    public bool Spend(Role role, int id, int count, JsonObject cache)
    {
        if (Owned(role, id) < count) return false;
        Change(role, id, -count, cache, "info_sub", "item_sub");
        return true;
    }

    public long Owned(Role role, int id)
    {
        var key = ValueName(id);
        return Num(key != null ? role.Data[key] : role.Data["item"]![id.ToString()]);
    }

    void Change(Role role, int id, int delta, JsonObject cache, string infoKey, string itemKey)
    {
        var key = ValueName(id);
        var (owner, name, cacheKey) = key != null ? (role.Data, key, infoKey) : (role.Data["item"]!.AsObject(), id.ToString(), itemKey);
        owner[name] = Num(owner[name]) + delta;
        var changes = (cache[cacheKey] ??= new JsonObject()).AsObject();
        changes[name] = Num(changes[name]) + Math.Abs(delta);
    }
}
