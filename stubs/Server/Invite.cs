// Invitation by code (a role's code is its uid): a role signs another role's code once
// (/active/invite/sign) and is given the InvitedReward item box; an inviteRewardCode row counts the
// roles that signed the role's code and reached the row's level (/active/invite/speed), and gives its
// items once when they number its fnum (/active/invite/submit).
using System.Text.Json.Nodes;

public partial class Game
{
    JsonObject InviteSign(Role role, string code, JsonObject cache)
    {
        if (!string.IsNullOrEmpty((string)role.Data["invite"])) return Error(1301, "InviteSigned");
        if (code == role.Uid || code == null || !roles.ContainsKey(code)) return Error(1302, "InviteCodeWrong");
        SetValue(role, "invite", code, cache);
        var box = Row("itemBox", Row("base", "InvitedReward")?["val"]?.ToString());
        foreach (var item in box?["item"]?.AsArray() ?? new JsonArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(1, cache);
    }

    long Invited(Role role, JsonObject row) => roles.Values.Count(r => (string)r.Data["invite"] == role.Uid && Num(r.Data["lv"]) >= Num(row["level"]));

    JsonObject InviteSpeed(Role role, string id)
    {
        var row = Row("inviteRewardCode", id);
        return row == null ? Error(1303, "InviteRewardNotExist") : Ok(Invited(role, row));
    }

    JsonObject InviteSubmit(Role role, string id, JsonObject cache)
    {
        var row = Row("inviteRewardCode", id);
        if (row == null) return Error(1303, "InviteRewardNotExist");
        if (Invited(role, row) < Num(row["fnum"])) return Error(1304, "InviteNotEnough");
        if (Num(role.Active["invite" + id]) > 0) return Error(1105, "RewardReceived");
        role.Active["invite" + id] = 1;
        foreach (var item in row["item"]!.AsArray()) Grant(role, (int)Num(item!["key"]), (int)Num(item["num"]), cache);
        return Ok(Invited(role, row), cache);
    }
}
