// The equipment requests: the role's bag (equip, by key) and its worn slots (EPos, one a part, by
// the equipList row's armorL).
using System.Text.Json.Nodes;

public partial class Game
{
    // Wears a bag piece in its part's slot (the piece worn there goes back to the bag; with exchange
    // the two swap levels, the new one's at most its lvLimit), or takes off the piece worn in the
    // part that ekey names. The client moves the pieces itself; the cache carries changed levels.
    JsonObject Wear(Role role, string key, bool exchange, JsonObject cache)
    {
        var bag = role.Data["equip"]!.AsObject();
        var slots = role.Data["EPos"]!.AsArray();
        if (bag[key] is JsonObject equip)
        {
            int part = (int)Num(Row("equipList", Num(equip["id"]).ToString())?["armorL"]);
            while (slots.Count <= part) slots.Add(null);
            var worn = slots[part]?.AsObject();
            slots[part] = null;
            bag.Remove(key);
            slots[part] = equip;
            if (worn == null) return Ok(null, cache);
            bag[(string)worn["key"]!] = worn;
            if (exchange)
            {
                var lv = Num(equip["lv"]);
                equip["lv"] = Math.Min(Num(worn["lv"]), Num(Row("equipList", Num(equip["id"]).ToString())?["lvLimit"]));
                worn["lv"] = lv;
                cache["EPos_set"] = new JsonObject { [part.ToString()] = equip.DeepClone() };
                cache["equip_set"] = new JsonObject { [(string)worn["key"]!] = worn.DeepClone() };
            }
            return Ok(null, cache);
        }
        if (!int.TryParse(key, out int at) || at >= slots.Count || slots[at] is not JsonObject off) return Error(601, "EquipNotExist");
        slots[at] = null;
        bag[(string)off["key"]!] = off;
        return Ok(null, cache);
    }
}
