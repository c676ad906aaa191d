// The role's cultivation: elements, skills, talents, ambit and runes, raised from their rows of the
// static data and paid from the role's goods.
using System.Text.Json.Nodes;

public partial class Game
{
    // An element's next level is its NElement row zhiye * 10000 + eid * 100 + level: it opens at the
    // row's role level (ulv) and costs its sub; the answer is the levels gained.
    JsonObject ElementLevel(Role role, string eid, JsonObject cache)
    {
        var element = (role.Data["element"] ??= new JsonObject()).AsObject();
        var lv = Num(element[eid]);
        var row = Row("NElement", (Num(role.Data["zhiye"]) * 10000 + long.Parse(eid) * 100 + lv + 1).ToString());
        if (row == null) return Error(1001, "ElementReachMaxLv");
        if (Num(role.Data["lv"]) < Num(row["ulv"])) return Error(1002, "ElementLevelLimit");
        if (!Spend(role, (int)Num(row["sub"]!["id"]), (int)Num(row["sub"]!["num"]), cache)) return Error(603, "NotEnoughItem");
        element[eid] = lv + 1;
        return Ok(1, cache);
    }
}
