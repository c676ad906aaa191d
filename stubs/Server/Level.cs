// The role's level: each NLevel row of the static data is the experience its level starts at, so
// experience granted raises lv (cmaps 1000001, sent in info_add as the client reads a level gained)
// while it reaches the next level's row.
using System.Text.Json.Nodes;

public partial class Game
{
    void LevelUp(Role role, JsonObject cache)
    {
        for (var next = Row("NLevel", (Num(role.Data["lv"]) + 1).ToString()); next != null && Num(role.Data["exp"]) >= Num(next["exp"]); next = Row("NLevel", (Num(role.Data["lv"]) + 1).ToString()))
        {
            Grant(role, 1000001, 1, cache);
        }
    }
}
