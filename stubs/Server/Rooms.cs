// Team rooms over the battle connection: a JOIN_ROOM_REQ of type 0 opens a room (its sender the
// first player, who leads it; status 1), any other type joins the room of its roomid (status 2;
// refused with 5 when the room is gone, 3 when it fights, 4 when its places are taken: three, or a
// battlefield's (its gkid the battleMap row's id * 100 + its battleMatch row's) its row's type). The
// other members hear each change on ROOM_NOTIFIER_RESP (status 1, the room), a member kicked by the
// leader status 4; a member whose connection closes leaves the room, which ends with its last.
using ProtoBuf;

[ProtoContract]
public class RoomPlayer
{
    [ProtoMember(1, IsRequired = true)] public string playerid = "";
    [ProtoMember(2, IsRequired = true)] public string name = "";
    [ProtoMember(3, IsRequired = true)] public uint zhiye;
    [ProtoMember(4, IsRequired = true)] public uint lv;
    [ProtoMember(5, IsRequired = true)] public uint power;
    [ProtoMember(6)] public string club;
    [ProtoMember(7)] public uint ping;
    [ProtoMember(8)] public uint rate;
    [ProtoMember(9)] public List<int> skin = new();
}

[ProtoContract]
public class BattleRoom
{
    [ProtoMember(1, IsRequired = true)] public uint roomid;
    [ProtoMember(2, IsRequired = true)] public ulong init_time;
    [ProtoMember(3)] public List<RoomPlayer> players = new();
    [ProtoMember(4, IsRequired = true)] public uint status;
    [ProtoMember(5, IsRequired = true)] public uint gkid;
    public List<Stream> members = new();
}

[ProtoContract]
class JoinRoomReq
{
    [ProtoMember(1)] public uint roomid;
    [ProtoMember(2)] public RoomPlayer player;
    [ProtoMember(3)] public uint gkid;
    [ProtoMember(4)] public uint owner;
    [ProtoMember(5)] public uint type;
}

[ProtoContract]
class RoomReply
{
    [ProtoMember(1, IsRequired = true)] public BattleRoom room;
    [ProtoMember(2)] public string fightid;
    [ProtoMember(3)] public string fhost;
    [ProtoMember(4)] public string fport;
}

[ProtoContract]
class KickRoomReq
{
    [ProtoMember(1)] public string playerid;
}

public partial class Battle
{
    const int JoinRoom = 20000, RoomNotifier = 20008, KickRoom = 20014;
    static readonly Dictionary<uint, BattleRoom> rooms = new();
    static uint nextRoom = 1000;

    int Places(uint gkid) => gkid >= 100 && game.Row("battleMap", (gkid / 100).ToString()) is { } map ? (int)Game.Num(map["type"]) : 3;

    static byte[] Bytes(object msg)
    {
        var ms = new MemoryStream();
        Serializer.NonGeneric.Serialize(ms, msg);
        return ms.ToArray();
    }

    static void Tell(Stream s, int type, int status, byte[] body)
    {
        lock (s) WriteFrame(s, type, status, body);
    }

    static void Notify(BattleRoom room, Stream except)
    {
        var body = Bytes(new RoomReply { room = room });
        foreach (var m in room.members.Where(m => m != except)) Tell(m, RoomNotifier, 1, body);
    }

    // Answers a room request; false for a type that it does not keep.
    bool Rooms(Stream stream, int type, byte[] body)
    {
        lock (rooms)
        {
            switch (type)
            {
                case JoinRoom:
                {
                    var req = Serializer.Deserialize<JoinRoomReq>(new MemoryStream(body));
                    if (req.type == 0)
                    {
                        var made = new BattleRoom { roomid = ++nextRoom, gkid = req.gkid, init_time = (ulong)Game.Now };
                        made.players.Add(req.player);
                        made.members.Add(stream);
                        rooms[made.roomid] = made;
                        Tell(stream, JoinRoom + 1, 1, Bytes(new RoomReply { room = made }));
                        return true;
                    }
                    if (!rooms.TryGetValue(req.roomid, out var room)) Tell(stream, JoinRoom + 1, 5, new byte[0]);
                    else if (room.status != 0) Tell(stream, JoinRoom + 1, 3, new byte[0]);
                    else if (room.players.Count >= Places(room.gkid)) Tell(stream, JoinRoom + 1, 4, new byte[0]);
                    else
                    {
                        room.players.Add(req.player);
                        room.members.Add(stream);
                        Tell(stream, JoinRoom + 1, 2, Bytes(new RoomReply { room = room }));
                        Notify(room, stream);
                    }
                    return true;
                }
                case KickRoom:
                {
                    var kicked = Serializer.Deserialize<KickRoomReq>(new MemoryStream(body)).playerid;
                    var room = rooms.Values.FirstOrDefault(r => r.members.FirstOrDefault() == stream);
                    int at = room?.players.FindIndex(p => p.playerid == kicked) ?? -1;
                    if (at <= 0)
                    {
                        Tell(stream, KickRoom + 1, 0, new byte[0]);
                        return true;
                    }
                    var gone = room.members[at];
                    room.players.RemoveAt(at);
                    room.members.RemoveAt(at);
                    Tell(gone, RoomNotifier, 4, Bytes(new RoomReply { room = room }));
                    Tell(stream, KickRoom + 1, 1, new byte[0]);
                    Notify(room, stream);
                    return true;
                }
            }
        }
        return false;
    }

    // The connection closed: its player leaves its room.
    static void Leave(Stream stream)
    {
        lock (rooms)
        {
            foreach (var queue in queues.Values) queue.RemoveAll(t => t.stream == stream);
            foreach (var room in rooms.Values.Where(r => r.members.Contains(stream)).ToList())
            {
                int at = room.members.IndexOf(stream);
                room.players.RemoveAt(at);
                room.members.RemoveAt(at);
                if (room.members.Count == 0) rooms.Remove(room.roomid);
                else Notify(room, null);
            }
        }
    }
}
