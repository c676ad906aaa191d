// Tasks, daily and weekly tasks and achievements: what the role does is counted by the name of the
// deed (stageWin, equipLv, buygold...). A dayTaskType row names the deed that its tasks count: a
// daily task's progress is the role's record value of that name (a weekly one's, its weekly value),
// a task's (task.type < 1000) the val of its group in the role's task list; an achievement type
// whose val names the deed counts it under the role's achieve key uid-type. Each is claimed once,
// when it is done: its items are given and the claim is kept (a daily one in record.dayTaskLog, a
// weekly one in weekly.weekTaskLog, a task or an achievement in reward by its id), and a task's
// group moves on to its next task.
using System.Text.Json.Nodes;

public partial class Game
{
    public void Count(Role role, string deed, int n, JsonObject cache)
    {
        if (Table("dayTaskType").Any(t => (string)t!["val"]! == deed))
        {
            if (deed != "buygold")
            {
                // gold bought is counted in record.buygold by the buy itself
                var record = role.Data["record"]!.AsObject();
                record[deed] = Num(record[deed]) + n;
                var changed = (cache["record"] ??= new JsonObject()).AsObject();
                changed[deed] = Num(changed[deed]) + n;
            }
            var weekly = (role.Data["weekly"] ??= new JsonObject()).AsObject();
            weekly[deed] = Num(weekly[deed]) + n;
            var weeklyChanged = (cache["weekly_add"] ??= new JsonObject()).AsObject();
            weeklyChanged[deed] = Num(weeklyChanged[deed]) + n;
        }
        var types = Table("dayTaskType").Where(t => (string)t!["val"]! == deed).Select(t => Num(t!["id"])).ToList();
        foreach (var (group, task) in role.Data["task"]!.AsObject())
        {
            var row = Row("task", Num(task!["id"]).ToString());
            if (row == null || !types.Contains(Num(row["type"]))) continue;
            task["val"] = Num(task["val"]) + n;
            (cache["task"] ??= new JsonObject()).AsObject()[group] = Num(task["val"]);
        }
        foreach (var type in Table("achieveType").Where(t => (string)t!["val"] == deed))
        {
            var key = Num(type!["id"]).ToString();
            var achieve = role.Data["achieve"]!.AsObject();
            achieve[role.Uid + "-" + key] = Num(achieve[role.Uid + "-" + key]) + n;
            (cache["achieve"] ??= new JsonArray()).AsArray().Add(new JsonObject { ["key"] = key, ["cmd"] = "add", ["val"] = n });
        }
    }

    // A task group's task is claimed when the group's val has reached the task's target.
    JsonObject TaskSubmit(Role role, string group, JsonObject cache)
    {
        var task = role.Data["task"]![group];
        var row = task == null ? null : Row("task", Num(task["id"]).ToString());
        if (row == null) return Error(704, "TaskNotExist");
        var reward = role.Data["reward"]!.AsObject();
        var id = Num(row["id"]).ToString();
        if (reward.ContainsKey(id)) return Error(703, "TaskClaimed");
        // A medal task of a higher medal than the task before it is that medal's gate: the medal
        // page's upgrade claims it once the tasks before it are done, raising the role's medal to theirs.
        var before = Table("task").Where(t => Num(t!["group"]) == Num(row["group"]) && Num(t["id"]) < Num(row["id"])).OrderBy(t => Num(t!["id"])).LastOrDefault();
        bool gate = before != null && Num(row["medal"]) > Num(before["medal"]);
        if (!gate && Num(task!["val"]) < Num(row["tar"])) return Error(702, "TaskNotDone");
        if (gate && Num(before!["medal"]) > Num(role.Data["medal"]))
        {
            (cache["info_add"] ??= new JsonObject()).AsObject()["medal"] = Num(before["medal"]) - Num(role.Data["medal"]);
            role.Data["medal"] = Num(before["medal"]);
        }
        reward[id] = 1;
        foreach (var item in row["item"]?.AsArray() ?? new JsonArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        var next = Table("task").Where(t => Num(t!["group"]) == Num(row["group"]) && Num(t["id"]) > Num(row["id"])).OrderBy(t => Num(t!["id"])).FirstOrDefault();
        if (next != null)
        {
            // The group's count goes on where the next task counts the same deed.
            task["id"] = Num(next["id"]);
            if (Num(next["type"]) != Num(row["type"])) task["val"] = 0;
        }
        return Ok(role.Data["task"]!.DeepClone(), cache);
    }

    JsonObject DayTaskSubmit(Role role, string id, JsonObject cache)
    {
        var row = Row("dayTask", id);
        var type = row == null ? null : Row("dayTaskType", Num(row["type"]).ToString());
        if (type == null) return Error(704, "TaskNotExist");
        var deed = (string)type["val"]!;
        bool daily = Num(row!["cycle"]) == 1;
        var counts = daily ? role.Data["record"]!.AsObject() : (role.Data["weekly"] ??= new JsonObject()).AsObject();
        var log = (counts[daily ? "dayTaskLog" : "weekTaskLog"] ??= new JsonObject()).AsObject();
        if (Num(log[id]) >= 1) return Error(703, "TaskClaimed");
        if (Num(counts[deed]) < Num(row["tar"])) return Error(702, "TaskNotDone");
        log[id] = 1;
        foreach (var item in row["item"]?.AsArray() ?? new JsonArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(null, cache);
    }

    // An achievement is reached when its type's count is at its target (down to it for a rank, comp 1).
    JsonObject AchieveSubmit(Role role, string id, JsonObject cache)
    {
        var row = Row("achieveTask", id);
        if (row == null) return Error(705, "AchieveNotExist");
        var reward = role.Data["reward"]!.AsObject();
        if (reward.ContainsKey(id)) return Error(706, "AchieveClaimed");
        var key = role.Uid + "-" + Num(row["type"]) + string.Concat((row["key"]?.AsArray() ?? new JsonArray()).Where(k => Num(k) > 0).Select(k => "-" + Num(k)));
        var num = Num(role.Data["achieve"]![key]);
        bool rank = Num(Row("achieveType", Num(row["type"]).ToString())?["comp"]) == 1;
        if (rank ? num <= 0 || num > Num(row["tar"]) : num < Num(row["tar"])) return Error(707, "AchieveNotDone");
        reward[id] = 1;
        foreach (var item in row["item"]?.AsArray() ?? new JsonArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        // the client reads the claim from the role's reward table
        InfoSet(role, cache, "reward");
        return Ok(null, cache);
    }
}
