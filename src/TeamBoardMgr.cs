/*
 * Holds team-board state shared between pages: a list of room numbers to hide from the board, plus
 * a pending room that AddMask moves into that list. It also sends requests that add or delete the
 * player's room on the server. Both requests send the session cookie and ignore the reply.
 */
using GameCore;
using NetworkFrame;
using System.Collections.Generic;
using UnityEngine;

public class TeamBoardMgr : Single<TeamBoardMgr>
{
    public List<string> room_invalid_mask = new List<string>();
    public string curMaskRoom = string.Empty;
    public void AddMask()
    {
        // Only a non-empty pending room is recorded. Clearing it afterwards keeps a second call
        // from adding the same room twice.
        if (!string.IsNullOrEmpty(curMaskRoom))
        {
            Instance.room_invalid_mask.Add(curMaskRoom);
            curMaskRoom = string.Empty;
        }
    }

    public void AddRoom(uint room, int type, int gkid, int num)
    {
        var arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        arg.AddParam("room", room.ToString());
        arg.AddParam("type", type);
        arg.AddParam("gkid", gkid);
        arg.AddParam("num", num);
        // The club id is sent only when the player belongs to a club.
        if (GameInfo.UserInfo.club != null)
        {
            arg.AddParam("club", GameInfo.UserInfo.club.id);
        }
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ROOM_ADD, arg, (id, msg) =>
        {
        });
    }

    public void DeleteRoom()
    {
        var arg = new NetworkArgument();
        arg.AddParam("$id", (string)GameInfo.Cookie);
        NetworkHandler.Instance.Request((uint)NetworkCmd.NC_MSG_ROOM_DELETE, arg, (id, msg) =>
        {
        });
    }
}
