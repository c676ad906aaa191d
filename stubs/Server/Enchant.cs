// Enchanting a part of the equipment: the part's enchantBase row opens at its lv and costs gold
// (cost[0]) or, with zb, diamonds (cost[1]). A rank of the enchantLv rows is drawn; it fills the
// part's next of ten slots or, all filled, replaces the lowest rank when higher; else the enchant
// fails and diamonds give ret percent back. The client pays and refunds in its own data, so the
// cache leaves the currencies out.
using System.Text.Json.Nodes;

public partial class Game
{
    JsonObject Enchant(Role role, string pos, bool diamond, JsonObject cache)
    {
        var row = Row("enchantBase", pos);
        if (row == null || !int.TryParse(pos, out int part)) return Error(606, "EnchantNotExist");
        if (Num(role.Data["lv"]) < Num(row["lv"])) return Error(607, "LevelLimit");
        var cost = row["cost"]![diamond ? 1 : 0]!;
        if (!Spend(role, (int)Num(cost["id"]), (int)Num(cost["num"]), new JsonObject())) return Error(603, "NotEnoughItem");
        int rand = random.Next(1, Table("enchantLv").Count + 1);
        var parts = (role.Data["enchant"] ??= new JsonArray()).AsArray();
        while (parts.Count <= part) parts.Add(new JsonArray());
        var slots = parts[part]!.AsArray();
        int lowest = Enumerable.Range(0, slots.Count).OrderBy(i => Num(slots[i])).FirstOrDefault();
        if (slots.Count < 10) slots.Add(rand);
        else if (rand > Num(slots[lowest])) slots[lowest] = rand;
        else if (diamond) Grant(role, (int)Num(cost["id"]), (int)(Num(cost["num"]) * Num(cost["ret"]) / 100), new JsonObject());
        return Ok(new JsonObject { ["rand"] = rand, ["enchant"] = parts.DeepClone() }, cache);
    }
}
