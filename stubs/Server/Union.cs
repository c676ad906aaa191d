// The unions (clubs) the roles make: one is created for the club table's newClubSubNum of the
// newClubSubID currency from level newClubUserLv, its founder its leader (duty 9); a role in none
// finds them by list or name and applies, or joins at once where the union takes all; a member
// whose clubDuty row allows it approves or refuses. Each member hears of a join on the club push.
using System.Text.Json.Nodes;

public partial class Game
{
    const int Leader = 9;
    readonly Dictionary<int, JsonObject> clubs = new();

    int ClubValue(string id) => (int)Num(Row("club", id)?["val"]);

    JsonObject ClubOf(Role role) => clubs.GetValueOrDefault((int)Num(role.Data["club"]?["id"]));

    IEnumerable<Role> Members(JsonObject club) => club["members"]!.AsObject().Select(m => roles[m.Key]);

    static JsonObject ClubRow(JsonObject club) => new JsonObject
    {
        ["_id"] = club["id"]!.DeepClone(), ["name"] = club["name"]!.DeepClone(), ["icon"] = club["icon"]!.DeepClone(),
        ["member"] = club["members"]!.AsObject().Count, ["apply"] = club["apply"]!.DeepClone(),
    };

    bool HasDuty(Role role, string right) => Num(Row("clubDuty", Num(role.Data["club"]?["level"]).ToString())?[right]) >= 1;

    void JoinClub(Role role, JsonObject club, int level)
    {
        club["members"]![role.Uid] = level;
        role.Data["club"] = new JsonObject { ["id"] = club["id"]!.DeepClone(), ["name"] = club["name"]!.DeepClone(), ["level"] = level, ["time"] = (int)(Now / 1000) };
        foreach (var m in Members(club))
            Push.Send(m.Uid, "club", new JsonObject { ["act"] = "join", ["uid"] = role.Uid, ["id"] = club["id"]!.DeepClone(), ["clubName"] = club["name"]!.DeepClone(), ["val"] = level, ["name"] = role.Data["name"]!.DeepClone() });
    }

    JsonObject ClubList(string name) =>
        Ok(new JsonArray(clubs.Values.Where(c => name == null || ((string)c["name"]!).Contains(name)).Select(c => (JsonNode)ClubRow(c)).ToArray()));

    JsonObject ClubCreate(Role role, string name, string icon, JsonObject cache)
    {
        if (ClubOf(role) != null) return Error(701, "InClub");
        if (string.IsNullOrEmpty(name) || name.Length > ClubValue("nameLength")) return Error(702, "NameError");
        if (clubs.Values.Any(c => (string)c["name"]! == name)) return Error(105, "NameExist");
        if (Num(role.Data["lv"]) < ClubValue("newClubUserLv")) return Error(607, "LevelLimit");
        if (!Spend(role, ClubValue("newClubSubID"), ClubValue("newClubSubNum"), cache)) return Error(603, "NotEnoughItem");
        var club = new JsonObject
        {
            ["id"] = clubs.Count + 1, ["name"] = name, ["icon"] = icon ?? "1", ["news"] = "", ["ap"] = 0, ["point"] = 0,
            ["apply"] = new JsonArray(0, ClubValue("joinClubLv")), ["members"] = new JsonObject(), ["applies"] = new JsonArray(),
        };
        clubs[clubs.Count + 1] = club;
        JoinClub(role, club, Leader);
        return Ok(role.Data["club"]!.DeepClone(), cache);
    }

    JsonObject ClubData(Role role)
    {
        var club = ClubOf(role);
        if (club == null) return Error(703, "ClubNotExist");
        var boss = Members(club).First(m => Num(club["members"]![m.Uid]) == Leader);
        return Ok(new JsonObject
        {
            ["id"] = club["id"]!.DeepClone(), ["name"] = club["name"]!.DeepClone(), ["icon"] = club["icon"]!.DeepClone(), ["ap"] = club["ap"]!.DeepClone(),
            ["point"] = club["point"]!.DeepClone(), ["news"] = club["news"]!.DeepClone(), ["raidRec"] = Num(club["raidRec"]), ["member"] = club["members"]!.AsObject().Count,
            ["boss"] = new JsonObject { ["uid"] = boss.Uid, ["name"] = boss.Data["name"]!.DeepClone(), ["vip"] = boss.Data["vip"]!.DeepClone() },
            ["raid"] = club["raid"]?.DeepClone() ?? new JsonObject(),
        });
    }

    JsonObject ClubMembers(Role role)
    {
        var club = ClubOf(role);
        if (club == null) return Error(703, "ClubNotExist");
        return Ok(new JsonObject { ["rows"] = new JsonArray(Members(club).Select(m =>
        {
            var row = FriendRow(m);
            row["login"] = m.Online / 1000;
            row["selected"] = 0;
            row["weekly"] = new JsonObject { ["clubPoint"] = 0, ["clubRaid"] = 0 };
            return (JsonNode)row;
        }).ToArray()) });
    }

    JsonObject ClubApply(Role role, string id)
    {
        if (ClubOf(role) != null) return Error(701, "InClub");
        if (!int.TryParse(id, out int cid) || !clubs.TryGetValue(cid, out var club)) return Error(703, "ClubNotExist");
        var apply = club["apply"]!.AsArray();
        if (Num(role.Data["lv"]) < Num(apply[1])) return Error(607, "LevelLimit");
        if (Num(apply[0]) == 2) return Error(704, "ClubClosed");
        if (club["members"]!.AsObject().Count >= ClubValue("maxMember")) return Error(705, "ClubFull");
        if (Num(apply[0]) != 0)
        {
            JoinClub(role, club, 0);
            return Ok(role.Data["club"]!.DeepClone());
        }
        var applies = club["applies"]!.AsArray();
        if (!applies.Any(a => (string)a! == role.Uid)) applies.Add(role.Uid);
        return Ok();
    }

    JsonObject ClubApplyList(Role role)
    {
        var club = ClubOf(role);
        if (club == null || !HasDuty(role, "apply")) return Ok(new JsonArray());
        return Ok(new JsonArray(club["applies"]!.AsArray().Select(a => roles[(string)a!]).Select(r => (JsonNode)new JsonObject
        {
            ["_id"] = r.Uid, ["name"] = r.Data["name"]!.DeepClone(), ["zhiye"] = r.Data["zhiye"]!.DeepClone(), ["lv"] = r.Data["lv"]!.DeepClone(),
            ["vip"] = r.Data["vip"]!.DeepClone(), ["skin"] = r.Data["skin"]?.DeepClone(),
        }).ToArray()));
    }

    // Approves (accept 1) or refuses an application; the applicant joins unless it joined another
    // union meanwhile.
    JsonObject ClubApplyAnswer(Role role, string uid, bool accept)
    {
        var club = ClubOf(role);
        if (club == null) return Error(703, "ClubNotExist");
        if (!HasDuty(role, "apply")) return Error(706, "NoRight");
        var applies = club["applies"]!.AsArray();
        var node = applies.FirstOrDefault(a => (string)a! == uid);
        if (node == null || !roles.TryGetValue(uid, out var applicant)) return Error(707, "ApplyNotExist");
        applies.Remove(node);
        if (!accept) return Ok();
        if (ClubOf(applicant) != null) return Error(701, "InClub");
        if (club["members"]!.AsObject().Count >= ClubValue("maxMember")) return Error(705, "ClubFull");
        JoinClub(applicant, club, 0);
        return Ok();
    }

    void ClubPush(JsonObject club, string act, Role who, long val)
    {
        foreach (var m in Members(club).Append(who).Distinct())
            Push.Send(m.Uid, "club", new JsonObject { ["act"] = act, ["uid"] = who.Uid, ["id"] = club["id"]!.DeepClone(), ["clubName"] = club["name"]!.DeepClone(), ["val"] = val, ["name"] = who.Data["name"]!.DeepClone() });
    }

    void SetDuty(Role member, JsonObject club, int level)
    {
        club["members"]![member.Uid] = level;
        member.Data["club"]!["level"] = level;
        ClubPush(club, "level", member, level);
    }

    void LeaveClub(Role member, JsonObject club)
    {
        club["members"]!.AsObject().Remove(member.Uid);
        member.Data["club"] = new JsonObject { ["id"] = 0, ["name"] = "", ["level"] = 0, ["time"] = (int)(Now / 1000) };
        ClubPush(club, "leave", member, 0);
    }

    // A manager's action on another member of the union: the manager's clubDuty row must allow it and
    // the member must stand below the manager.
    JsonObject ClubManage(Role role, string right, string uid, Func<JsonObject, Role, JsonObject> act)
    {
        var club = ClubOf(role);
        if (club == null) return Error(703, "ClubNotExist");
        if (!HasDuty(role, right)) return Error(706, "NoRight");
        if (uid == null || !roles.TryGetValue(uid, out var member) || ClubOf(member) != club) return Error(708, "MemberNotExist");
        if (Num(club["members"]![uid]) >= Num(club["members"]![role.Uid])) return Error(706, "NoRight");
        return act(club, member);
    }

    JsonObject ClubDuty(Role role, string uid, string level) => ClubManage(role, "duty", uid, (club, member) =>
    {
        int lv = (int)Num(JsonValue.Create(level ?? "0"));
        if (lv >= Leader || Row("clubDuty", lv.ToString()) == null) return Error(709, "DutyNotExist");
        SetDuty(member, club, lv);
        return Ok();
    });

    JsonObject ClubResign(Role role, string uid) => ClubManage(role, "resign", uid, (club, member) =>
    {
        SetDuty(member, club, Leader);
        SetDuty(role, club, 0);
        return Ok();
    });

    JsonObject ClubExpel(Role role, string uid) => ClubManage(role, "expel", uid, (club, member) =>
    {
        LeaveClub(member, club);
        return Ok();
    });

    JsonObject ClubQuit(Role role)
    {
        var club = ClubOf(role);
        if (club == null) return Error(703, "ClubNotExist");
        if (Num(club["members"]![role.Uid]) == Leader && club["members"]!.AsObject().Count > 1) return Error(710, "LeaderCannotQuit");
        LeaveClub(role, club);
        if (club["members"]!.AsObject().Count == 0) clubs.Remove((int)Num(club["id"]));
        return Ok(role.Data["club"]!.DeepClone());
    }

    JsonObject ClubNews(Role role, string msg)
    {
        var club = ClubOf(role);
        if (club == null) return Error(703, "ClubNotExist");
        if (!HasDuty(role, "news")) return Error(706, "NoRight");
        if ((msg ?? "").Length > ClubValue("announceLimit")) return Error(711, "TextTooLong");
        club["news"] = msg ?? "";
        return Ok();
    }

    // A union mail reaches every member, the sender too.
    JsonObject ClubMail(Role role, string title, string content)
    {
        var club = ClubOf(role);
        if (club == null) return Error(703, "ClubNotExist");
        if (!HasDuty(role, "mail")) return Error(706, "NoRight");
        foreach (var m in Members(club))
            m.Mails.Add(new JsonObject { ["_id"] = NewId("m"), ["type"] = 0, ["sender"] = role.Data["name"]!.DeepClone(), ["fid"] = role.Uid, ["title"] = title, ["content"] = content, ["attr"] = new JsonArray(), ["time"] = Now, ["flag"] = 0 });
        return Ok();
    }

    // A prayer of the clubPray rows pays its cost and grants its items, and the union its points, as
    // many times a day as the role's vip row's QiFu; each is logged for the union's prayer log.
    JsonObject ClubPray(Role role, string id, JsonObject cache)
    {
        var club = ClubOf(role);
        if (club == null) return Error(703, "ClubNotExist");
        var row = Row("clubPray", id);
        if (row == null) return Error(712, "PrayNotExist");
        var record = role.Data["record"]!.AsObject();
        if (Num(record["dayClubPray"]) >= Num(Row("vip", Num(role.Data["vip"]).ToString())?["QiFu"])) return Error(713, "PrayTimesLimit");
        if (!Spend(role, (int)Num(row["cost"]!["id"]), (int)Num(row["cost"]!["num"]), cache)) return Error(603, "NotEnoughItem");
        foreach (var item in row["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        club["point"] = Num(club["point"]) + Num(row["point"]);
        record["dayClubPray"] = Num(record["dayClubPray"]) + 1;
        (cache["record"] ??= new JsonObject()).AsObject()["dayClubPray"] = Num(record["dayClubPray"]);
        (club["prays"] ??= new JsonArray()).AsArray().Insert(0, new JsonObject { ["name"] = role.Data["name"]!.DeepClone(), ["pray"] = Num(row["id"]), ["point"] = Num(row["point"]), ["item"] = new JsonArray(row["item"]!.AsArray().Select(i => (JsonNode)new JsonObject { ["id"] = Num(i!["key"]), ["num"] = Num(i["num"]) }).ToArray()) });
        return Ok(null, cache);
    }

    // The union's tasks: a member holds three clubTask ids a day (dayClubTaskList, drawn anew for
    // clubTaskRefresh diamonds), fights one with the members it chose, at most clubTaskTimes a day; each
    // won raises the union's count, and a clubTaskReward row whose times the count has reached gives
    // its items once a day.
    JsonObject ClubTaskData(Role role, bool refresh, JsonObject cache)
    {
        var club = ClubOf(role);
        if (club == null) return Error(703, "ClubNotExist");
        var record = role.Data["record"]!.AsObject();
        if (refresh && !Spend(role, 10001, ClubValue("clubTaskRefresh"), cache)) return Error(603, "NotEnoughItem");
        if (refresh || record["dayClubTaskList"] == null)
        {
            var ids = Table("clubTask").Select(r => Num(r!["id"])).OrderBy(_ => random.Next()).Take(3);
            record["dayClubTaskList"] = new JsonArray(ids.Select(i => (JsonNode)i).ToArray());
        }
        return Ok(new JsonObject { ["clubTask"] = Num(club["task"]), ["taskList"] = record["dayClubTaskList"]!.DeepClone() }, cache);
    }

    JsonObject ClubTaskStart(Role role, string id, string users)
    {
        var club = ClubOf(role);
        if (club == null) return Error(703, "ClubNotExist");
        var record = role.Data["record"]!.AsObject();
        if (Num(record["dayClubTask"]) >= ClubValue("clubTaskTimes")) return Error(714, "TaskTimesLimit");
        if (!(record["dayClubTaskList"]?.AsArray().Any(t => Num(t).ToString() == id) ?? false)) return Error(715, "TaskNotExist");
        role.Active["clubTask"] = id;
        var helpers = (users ?? "").Split(',').Where(u => roles.TryGetValue(u, out var m) && ClubOf(m) == club && u != role.Uid);
        return Ok(new JsonArray(helpers.Select(u => (JsonNode)roles[u].Data.DeepClone()).ToArray()));
    }

    JsonObject ClubTaskResult(Role role, JsonObject cache)
    {
        var club = ClubOf(role);
        string id = (string)role.Active["clubTask"];
        if (club == null || id == null) return Error(715, "TaskNotExist");
        role.Active.Remove("clubTask");
        var record = role.Data["record"]!.AsObject();
        record["dayClubTask"] = Num(record["dayClubTask"]) + 1;
        var list = record["dayClubTaskList"]!.AsArray();
        list.Remove(list.First(t => Num(t).ToString() == id));
        club["task"] = Num(club["task"]) + 1;
        var changed = (cache["record"] ??= new JsonObject()).AsObject();
        changed["dayClubTask"] = Num(record["dayClubTask"]);
        return Ok(null, cache);
    }

    JsonObject ClubTaskReward(Role role, string id, JsonObject cache)
    {
        var club = ClubOf(role);
        if (club == null) return Error(703, "ClubNotExist");
        var row = Row("clubTaskReward", id);
        if (row == null) return Error(716, "RewardNotExist");
        if (Num(club["task"]) < Num(row["times"])) return Error(717, "TaskNotFinish");
        var taken = (role.Data["record"]!["dayCLubTaskReward"] ??= new JsonArray()).AsArray();
        if (taken.Any(t => Num(t) == Num(row["id"]))) return Error(718, "RewardReceived");
        taken.Add(Num(row["id"]));
        foreach (var item in row["item"]?.AsArray() ?? new JsonArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(null, cache);
    }
}
