// Queues and fights over the battle connection. A raid room's leader starts its fight at once with
// the room's members; a battlefield's (gkid the battleMap row's id * 100 + its battleMatch row's)
// waits in its queue, a room's members together (START_QUEUE_REQ) or a player alone
// (SINGLE_QUEUE_REQ), until its row's type of players stands on each side. A fight formed is told to
// each member on ROOM_NOTIFIER_RESP (status 2: its id and this server's address); each joins it
// (JOIN_FIGHT_REQ) and, the last joined, all hear its players (FIGHT_MOTIFIER_RESP OTHER: each
// role's fight data, the first the master), report their loading (READY_FIGHT_REQ, heard as LOAD)
// and, all loaded, start together (START_FIGHT). Each fight message (SYS_FIGHT_REQ and
// SYS_MAIN_FIGHT_REQ) is carried to the others in the order it came (MSG); the fight's rules stay in
// the clients. A game over ends it: every member hears PROCESS_FIGHT_RESP (a second later) and posts
// its own result.
using ProtoBuf;

[ProtoContract]
public class FightBase
{
    [ProtoMember(1, IsRequired = true)] public string name = "";
    [ProtoMember(2, IsRequired = true)] public int zhiye;
    [ProtoMember(3, IsRequired = true)] public int lv;
    [ProtoMember(4, IsRequired = true)] public int tuse;
    [ProtoMember(6)] public List<int> attr_val = new();
    [ProtoMember(7)] public List<int> attr_per = new();
    [ProtoMember(10)] public List<int> spos = new();
    [ProtoMember(11)] public List<int> epos = new();
    [ProtoMember(12)] public List<int> epos_lv = new();
    [ProtoMember(14)] public List<int> talent = new();
    [ProtoMember(17)] public List<int> pet_id = new();
    [ProtoMember(18)] public List<int> pet_lv = new();
    [ProtoMember(19)] public List<int> pet_rank = new();
    [ProtoMember(21)] public List<int> skin = new();
    [ProtoMember(22)] public int wing;
}

[ProtoContract]
public class FightPlayer
{
    [ProtoMember(1, IsRequired = true)] public string playerid = "";
    [ProtoMember(2)] public uint online = 1;
    [ProtoMember(3)] public FightBase base_info;
    [ProtoMember(4)] public uint process;
    [ProtoMember(5)] public uint team;
}

[ProtoContract]
public class FightRoom
{
    [ProtoMember(1, IsRequired = true)] public string roomid = "";
    [ProtoMember(2, IsRequired = true)] public ulong init_time;
    [ProtoMember(3)] public List<FightPlayer> players = new();
    [ProtoMember(4, IsRequired = true)] public uint status;
    [ProtoMember(5, IsRequired = true)] public uint process;
    [ProtoMember(6)] public string owner;
    public Dictionary<string, Stream> members = new();
    public bool over;
    public uint gkid;
}

[ProtoContract]
class FightJoin
{
    [ProtoMember(1)] public string roomid;
    [ProtoMember(2)] public FightPlayer player;
}

[ProtoContract]
class FightJoined
{
    [ProtoMember(1)] public FightRoom room;
}

[ProtoContract]
class FightSys
{
    [ProtoMember(1)] public string msg;
}

[ProtoContract]
class FightReady
{
    [ProtoMember(1, IsRequired = true)] public ulong client_time;
    [ProtoMember(2, IsRequired = true)] public ulong server_time;
}

[ProtoContract]
class FightLoad
{
    [ProtoMember(1)] public ulong client_time;
    [ProtoMember(2)] public uint process;
}

[ProtoContract]
class FightNote
{
    [ProtoMember(1)] public string msg;
    [ProtoMember(2, IsRequired = true)] public ulong server_time;
    [ProtoMember(3)] public string playerid;
    [ProtoMember(5)] public uint type;
    [ProtoMember(6)] public FightRoom room;
    [ProtoMember(8)] public uint process;
    [ProtoMember(9)] public string owner;
}

[ProtoContract]
class SingleQueueReq
{
    [ProtoMember(1)] public RoomPlayer player;
    [ProtoMember(2)] public uint gkid;
    [ProtoMember(3)] public uint clubid;
}

public partial class Battle
{
    const int StartQueue = 20004, SingleQueue = 20006, QuitQueue = 20012, SingleQuit = 20016;
    const int JoinFight = 10000, SysFight = 10002, FightNotifier = 10004, ProcessFight = 10007, ReadyFight = 10008, SysMainFight = 10010, ReconnectFight = 10012;
    const int GameOver = 25;
    const int Begin = 1, Load = 2, Msg = 4, Other = 6;
    static readonly Dictionary<string, FightRoom> fights = new();
    // Each battlefield's queue: its players in the order they came, with their connections.
    static readonly Dictionary<uint, List<(RoomPlayer player, Stream stream, BattleRoom room)>> queues = new();
    static int nextFight;

    // A role's fight data, from its state.
    FightBase Base(string uid)
    {
        var d = game.RoleData(uid);
        var b = new FightBase { name = (string)d["name"]!, zhiye = (int)Game.Num(d["zhiye"]), lv = (int)Game.Num(d["lv"]), wing = (int)Game.Num(d["wing"]?["id"]) };
        foreach (var a in d["attr"]!.AsArray())
        {
            b.attr_val.Add((int)Game.Num(a![0]));
            b.attr_per.Add((int)Game.Num(a[1]));
        }
        b.spos.AddRange(d["SPos"]!.AsArray().Select(n => (int)Game.Num(n)));
        b.talent.AddRange(d["talent"]!.AsArray().Select(n => (int)Game.Num(n)));
        b.skin.AddRange(d["skin"]!.AsArray().Select(n => (int)Game.Num(n)));
        foreach (var e in d["EPos"]!.AsArray())
        {
            b.epos.Add((int)Game.Num(e?["id"]));
            b.epos_lv.Add((int)Game.Num(e?["lv"]));
        }
        foreach (var id in d["PUse"]!.AsArray().Select(n => Game.Num(n).ToString()).Where(id => d["pet"]?[id] != null))
        {
            b.pet_id.Add(int.Parse(id));
            b.pet_lv.Add((int)Game.Num(d["pet"]![id]!["lv"]));
            b.pet_rank.Add((int)Game.Num(d["pet"]![id]!["rank"]));
        }
        return b;
    }

    static void Note(FightRoom fight, int status, FightNote note, Stream except = null)
    {
        note.server_time = (ulong)Game.Now;
        var body = Bytes(note);
        foreach (var m in fight.members.Values.Distinct().Where(m => m != except)) Tell(m, FightNotifier, status, body);
    }

    // A fight for these players (team 0 the first side), told to each of them.
    void Form(List<(RoomPlayer player, Stream stream, uint team)> side, BattleRoom room)
    {
        var fight = new FightRoom { roomid = "f" + ++nextFight, owner = side[0].player.playerid, gkid = room.gkid };
        foreach (var (p, _, team) in side) fight.players.Add(new FightPlayer { playerid = p.playerid, team = team, base_info = Base(p.playerid) });
        fights[fight.roomid] = fight;
        room.status = 2;
        var address = game.BattleAddress.Split(':');
        foreach (var (_, stream, _) in side) Tell(stream, RoomNotifier, 2, Bytes(new RoomReply { room = room, fightid = fight.roomid, fhost = address[0], fport = address[1] }));
    }

    // Forms the battlefield's fight once its queue holds both sides.
    void Match(uint gkid)
    {
        var queue = queues[gkid];
        int side = Places(gkid);
        if (queue.Count < side * 2) return;
        var taken = queue.Take(side * 2).ToList();
        queue.RemoveRange(0, side * 2);
        Start(gkid, taken, side);
    }

    // A room's queuing: its members hear it queued, its players wait in the queue of gkid.
    void Enqueue(Stream stream, BattleRoom room, uint gkid)
    {
        room.status = 1;
        Tell(stream, StartQueue + 1, 2, new byte[0]);
        Notify(room, stream);
        if (!queues.ContainsKey(gkid)) queues[gkid] = new();
        queues[gkid].AddRange(room.players.Select((p, i) => (p, room.members[i], room)));
    }

    // The fight of the players taken from a queue (the first `side` of them team 0); their rooms close.
    void Start(uint gkid, List<(RoomPlayer player, Stream stream, BattleRoom room)> taken, int side)
    {
        var room = new BattleRoom { roomid = ++nextRoom, gkid = gkid, init_time = (ulong)Game.Now };
        room.players.AddRange(taken.Select(t => t.player));
        Form(taken.Select((t, i) => (t.player, t.stream, (uint)(i < side ? 0 : 1))).ToList(), room);
        foreach (var r in taken.Select(t => t.room).Where(r => r != null).Distinct()) rooms.Remove(r.roomid);
    }

    // The stage of a fight that has ended, for one of its players; 0 for none.
    public static uint FightGkid(string id, string uid)
    {
        lock (fights) return fights.TryGetValue(id ?? "", out var f) && f.over && f.players.Any(p => p.playerid == uid) ? f.gkid : 0;
    }

    bool Fights(Stream stream, int type, byte[] body)
    {
        lock (rooms)
        {
            switch (type)
            {
                case StartQueue:
                {
                    var room = rooms.Values.FirstOrDefault(r => r.members.FirstOrDefault() == stream);
                    if (room == null || room.status != 0)
                    {
                        Tell(stream, StartQueue + 1, 0, new byte[0]);
                        return true;
                    }
                    if (room.gkid == 0) return ArenaQueue(stream, room);
                    if (room.gkid < 100)
                    {
                        Tell(stream, StartQueue + 1, 1, new byte[0]);
                        Form(room.players.Select((p, i) => (p, room.members[i], 0u)).ToList(), room);
                        rooms.Remove(room.roomid);
                        return true;
                    }
                    Enqueue(stream, room, room.gkid);
                    Match(room.gkid);
                    return true;
                }
                case SingleQueue:
                {
                    var req = Serializer.Deserialize<SingleQueueReq>(new MemoryStream(body));
                    if (req.clubid != 0) return PointQueue(stream, req);
                    if (req.gkid < 100 || game.RoleData(req.player?.playerid ?? "") == null)
                    {
                        Tell(stream, SingleQueue + 1, 0, new byte[0]);
                        return true;
                    }
                    Tell(stream, SingleQueue + 1, 2, new byte[0]);
                    if (!queues.ContainsKey(req.gkid)) queues[req.gkid] = new();
                    queues[req.gkid].Add((req.player, stream, null));
                    Match(req.gkid);
                    return true;
                }
                case QuitQueue:
                case SingleQuit:
                {
                    var queue = queues.Values.FirstOrDefault(q => q.Any(t => t.stream == stream));
                    var room = queue?.First(t => t.stream == stream).room;
                    queue?.RemoveAll(t => t.stream == stream || (room != null && t.room == room));
                    Tell(stream, type + 1, queue == null ? 0 : 1, new byte[0]);
                    if (room == null) return true;
                    room.status = 0;
                    Notify(room, stream);
                    return true;
                }
            }
        }
        lock (fights)
        {
            switch (type)
            {
                case JoinFight:
                case ReconnectFight:
                {
                    var req = Serializer.Deserialize<FightJoin>(new MemoryStream(body));
                    if (!fights.TryGetValue(req.roomid ?? "", out var fight) || fight.over || !fight.players.Any(p => p.playerid == req.player?.playerid))
                    {
                        Tell(stream, type + 1, 0, new byte[0]);
                        return true;
                    }
                    fight.members[req.player.playerid] = stream;
                    if (type == ReconnectFight)
                    {
                        Tell(stream, type + 1, 1, Bytes(new FightNote { room = fight, owner = fight.owner, server_time = (ulong)Game.Now }));
                        return true;
                    }
                    bool all = fight.members.Count == fight.players.Count;
                    Tell(stream, type + 1, all ? 2 : 1, Bytes(new FightJoined { room = fight }));
                    if (all) Note(fight, Other, new FightNote { room = fight, owner = fight.owner });
                    return true;
                }
                case ReadyFight:
                {
                    var fight = fights.Values.FirstOrDefault(f => f.members.ContainsValue(stream));
                    if (fight == null) return false;
                    var req = Serializer.Deserialize<FightLoad>(new MemoryStream(body));
                    var player = fight.players.First(p => fight.members.GetValueOrDefault(p.playerid) == stream);
                    player.process = Math.Max(player.process, req.process);
                    Tell(stream, ReadyFight + 1, 1, Bytes(new FightReady { client_time = req.client_time, server_time = (ulong)Game.Now }));
                    Note(fight, Load, new FightNote { playerid = player.playerid, process = player.process, owner = fight.owner });
                    if (fight.init_time == 0 && fight.players.All(p => p.process >= 100))
                    {
                        fight.init_time = (ulong)Game.Now + 1000;
                        Note(fight, Begin, new FightNote { room = fight, owner = fight.owner });
                    }
                    return true;
                }
                case SysFight:
                case SysMainFight:
                {
                    var fight = fights.Values.FirstOrDefault(f => f.members.ContainsValue(stream));
                    if (fight == null) return false;
                    var req = Serializer.Deserialize<FightSys>(new MemoryStream(body));
                    Tell(stream, type + 1, 1, new byte[0]);
                    // After its end a fight takes what its players still send, and carries nothing.
                    if (fight.over) return true;
                    Note(fight, Msg, new FightNote { msg = req.msg, owner = fight.owner }, stream);
                    if (req.msg?.Split('|')[0] != GameOver.ToString()) return true;
                    fight.over = true;
                    // The end follows a second after the game over, which each client plays on a later
                    // frame: its scores decide a battlefield's winner as the end comes.
                    var ended = fight.members.Values.Distinct().ToList();
                    Task.Delay(1000).ContinueWith(_ =>
                    {
                        foreach (var m in ended)
                        {
                            try { Tell(m, ProcessFight, 1, new byte[0]); }
                            catch (Exception e) when (e is IOException or ObjectDisposedException) { } // a member gone
                        }
                    });
                    return true;
                }
            }
        }
        return false;
    }
}
