// The story stages (stage rows of the static data): a challenge costs the stage's power (power[0])
// while the day's runs (dnum) last; the result counts the run in record.stage ([id, runs, resets])
// and gives the stage's gold (gb), experience (exp) and items; a stage won beyond the top passed one
// raises it.
using System.Text.Json.Nodes;

public partial class Game
{
    static JsonArray StageRecord(Role role, string id)
    {
        var record = role.Data["record"]!.AsObject();
        var stages = (record["stage"] ??= new JsonArray()).AsArray();
        var run = stages.FirstOrDefault(s => Num(s![0]).ToString() == id)?.AsArray();
        if (run == null)
        {
            run = new JsonArray(long.Parse(id), 0, 0);
            stages.Add(run);
        }
        return run;
    }

    JsonObject StageStart(Role role, string id, JsonObject cache)
    {
        var stage = Row("stage", id);
        if (stage == null) return Error(901, "StageNotExist");
        if (Num(StageRecord(role, id)[1]) >= Num(stage["dnum"])) return Error(902, "StageNumLimit");
        if (!Spend(role, 10004, (int)Num(stage["power"]![0]), cache)) return Error(603, "NotEnoughItem");
        return Ok(new JsonObject { ["goblin"] = 0 }, cache);
    }

    JsonObject StageResult(Role role, string id, JsonObject cache)
    {
        var stage = Row("stage", id);
        if (stage == null) return Error(901, "StageNotExist");
        var run = StageRecord(role, id);
        run[1] = Num(run[1]) + 1;
        Grant(role, 10002, (int)Num(stage["gb"]), cache);
        Grant(role, 10003, (int)Num(stage["exp"]), cache);
        foreach (var item in stage["item"]?.AsArray() ?? new JsonArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        Count(role, "stageWin", 1, cache);
        // A story stage won beyond the role's top passed stage (step[0]) becomes its new top.
        var step = role.Data["step"]!.AsArray();
        if (Num(step[0]) < long.Parse(id))
        {
            step[0] = long.Parse(id);
            InfoSet(role, cache, "step");
        }
        return Ok(null, cache);
    }
}
