// The rewards and activities: the continuous-login count (achievement type 1004) that each day's
// check-in keeps, the day's sign-in reward (rewardCLogin) and the online reward of the hour
// (rewardOnline), each claimed once a day; what the role took and when stays in Role.Active.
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
        achieve[key] = last == Today - 1 ? Num(achieve[key]) + 1 : 1;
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
}
