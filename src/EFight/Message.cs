/*
 * Defines the protobuf-net message contracts exchanged during a fight session, and carries no
 * logic beyond field storage. Playerinfo holds a character's stats as scalars and parallel integer
 * lists. Player wraps a Playerinfo as a nested message together with session fields. Room groups
 * Players, and the Message_* classes are the request and response bodies that carry rooms, players
 * and timing values. protobuf-net reads the ProtoMember tag numbers, so the wire layout depends on
 * those numbers and not on the order of declarations. Each class implements IExtensible, so fields
 * from a newer schema are kept and written back out.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
namespace EFight
{
    /// <summary>
    /// Character snapshot that is serialized as the base_info submessage of Player. Its four
    /// required scalars are always written. Its list members become repeated fields, each holding
    /// zero or more varints.
    /// </summary>
    [Serializable, ProtoContract(Name = @"Playerinfo")]
    public class Playerinfo : IExtensible
    {

        private string _name;
        private int _zhiye;
        private int _lv;
        private int _tuse;
        /// <summary>
        /// Starts as "" to match the DefaultValue("") on club. protobuf-net neither writes nor
        /// assigns a member that equals its default, so a missing club reads back as "" and not
        /// null.
        /// </summary>
        private string _club = string.Empty;
        /// <summary>
        /// The lists are readonly and created up front, so the getters never return null. Because
        /// the properties have no setters, protobuf-net adds decoded elements to the existing list,
        /// and reading into a reused instance appends to its old contents.
        /// </summary>
        private readonly List<int> _attr_val = new List<int>();
        private readonly List<int> _attr_per = new List<int>();
        private readonly List<int> _skill_id = new List<int>();
        private readonly List<int> _skill_fw = new List<int>();
        private readonly List<int> _spos = new List<int>();
        private readonly List<int> _epos = new List<int>();
        private readonly List<int> _epos_lv = new List<int>();
        private readonly List<int> _ambit = new List<int>();
        private readonly List<int> _talent = new List<int>();
        private readonly List<int> _element_id = new List<int>();
        private readonly List<int> _element_val = new List<int>();
        private readonly List<int> _pet_id = new List<int>();
        private readonly List<int> _pet_lv = new List<int>();
        private readonly List<int> _pet_rank = new List<int>();
        private readonly List<int> _rune = new List<int>();
        private readonly List<int> _skin = new List<int>();
        private int _wing;
        /// <summary>
        /// Buffer that protobuf-net fills with tags this contract does not declare. They are
        /// emitted again on serialization, so unknown fields survive a read and write round trip.
        /// </summary>
        private IExtension extensionObject;

        /// <summary>
        /// Creates the extension buffer lazily, and only when createIfMissing is true. Until then
        /// the field stays null.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        /// <summary>
        /// Required members are written even when they hold their default value, so readers can
        /// count on the tag being present.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"name", DataFormat = DataFormat.Default)]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        /// <summary>
        /// TwosComplement on an int gives a plain varint. A negative value is sign-extended to 64
        /// bits, so zhiye = 3 takes one byte and zhiye = -1 takes ten.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"zhiye", DataFormat = DataFormat.TwosComplement)]
        public int zhiye
        {
            get { return _zhiye; }
            set { _zhiye = value; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"lv", DataFormat = DataFormat.TwosComplement)]
        public int lv
        {
            get { return _lv; }
            set { _lv = value; }
        }
        [ProtoMember(4, IsRequired = true, Name = @"tuse", DataFormat = DataFormat.TwosComplement)]
        public int tuse
        {
            get { return _tuse; }
            set { _tuse = value; }
        }
        /// <summary>
        /// Optional with a default of "": an empty club is left out of the output entirely.
        /// </summary>
        [DefaultValue("")]
        [ProtoMember(5, IsRequired = false, Name = @"club", DataFormat = DataFormat.Default)]
        public string club
        {
            get { return _club; }
            set { _club = value; }
        }
        /// <summary>
        /// Not packed, so every element is written with its own tag. For example, [5, -1] becomes
        /// two field-6 entries of one and ten bytes, and an empty list writes nothing.
        /// </summary>
        [ProtoMember(6, Name = @"attr_val", DataFormat = DataFormat.TwosComplement)]
        public List<int> attr_val
        {
            get { return _attr_val; }
        }

        [ProtoMember(7, Name = @"attr_per", DataFormat = DataFormat.TwosComplement)]
        public List<int> attr_per
        {
            get { return _attr_per; }
        }

        /// <summary>
        /// skill_id and skill_fw, like the other id/value list pairs below, are separate repeated
        /// fields. Nothing here keeps their lengths in step, so code that indexes one by the
        /// other's position must check the counts itself.
        /// </summary>
        [ProtoMember(8, Name = @"skill_id", DataFormat = DataFormat.TwosComplement)]
        public List<int> skill_id
        {
            get { return _skill_id; }
        }

        [ProtoMember(9, Name = @"skill_fw", DataFormat = DataFormat.TwosComplement)]
        public List<int> skill_fw
        {
            get { return _skill_fw; }
        }

        [ProtoMember(10, Name = @"spos", DataFormat = DataFormat.TwosComplement)]
        public List<int> spos
        {
            get { return _spos; }
        }

        [ProtoMember(11, Name = @"epos", DataFormat = DataFormat.TwosComplement)]
        public List<int> epos
        {
            get { return _epos; }
        }

        [ProtoMember(12, Name = @"epos_lv", DataFormat = DataFormat.TwosComplement)]
        public List<int> epos_lv
        {
            get { return _epos_lv; }
        }

        [ProtoMember(13, Name = @"ambit", DataFormat = DataFormat.TwosComplement)]
        public List<int> ambit
        {
            get { return _ambit; }
        }

        [ProtoMember(14, Name = @"talent", DataFormat = DataFormat.TwosComplement)]
        public List<int> talent
        {
            get { return _talent; }
        }

        [ProtoMember(15, Name = @"element_id", DataFormat = DataFormat.TwosComplement)]
        public List<int> element_id
        {
            get { return _element_id; }
        }

        [ProtoMember(16, Name = @"element_val", DataFormat = DataFormat.TwosComplement)]
        public List<int> element_val
        {
            get { return _element_val; }
        }

        /// <summary>
        /// pet_id, pet_lv and pet_rank are three independent repeated fields. Any matching by index
        /// is left to the code that fills and reads them.
        /// </summary>
        [ProtoMember(17, Name = @"pet_id", DataFormat = DataFormat.TwosComplement)]
        public List<int> pet_id
        {
            get { return _pet_id; }
        }

        [ProtoMember(18, Name = @"pet_lv", DataFormat = DataFormat.TwosComplement)]
        public List<int> pet_lv
        {
            get { return _pet_lv; }
        }

        [ProtoMember(19, Name = @"pet_rank", DataFormat = DataFormat.TwosComplement)]
        public List<int> pet_rank
        {
            get { return _pet_rank; }
        }

        [ProtoMember(20, Name = @"rune", DataFormat = DataFormat.TwosComplement)]
        public List<int> rune
        {
            get { return _rune; }
        }

        [ProtoMember(21, Name = @"skin", DataFormat = DataFormat.TwosComplement)]
        public List<int> skin
        {
            get { return _skin; }
        }

        /// <summary>
        /// Optional and with no DefaultValue attribute, so protobuf-net's implicit zero default
        /// applies: wing = 0 is not written and reads back as 0.
        /// </summary>
        [ProtoMember(22, IsRequired = false, Name = @"wing", DataFormat = DataFormat.TwosComplement)]
        public int wing
        {
            get { return _wing; }
            set { _wing = value; }
        }
    }

    /// <summary>
    /// A participant as seen by a room. The identity and the optional nested Playerinfo travel with
    /// per-session numbers such as online, process, team and sid.
    /// </summary>
    [Serializable, ProtoContract(Name = @"Player")]
    public class Player : IExtensible
    {

        private string _playerid;
        private uint _online;
        /// <summary>
        /// Stays null until it is assigned or read from the wire.
        /// </summary>
        private Playerinfo _base_info;
        private uint _process;
        private uint _team;
        private uint _sid;
        private string _sname = string.Empty;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        [ProtoMember(1, IsRequired = true, Name = @"playerid", DataFormat = DataFormat.Default)]
        public string playerid
        {
            get { return _playerid; }
            set { _playerid = value; }
        }
        /// <summary>
        /// Optional unsigned members with default 0 are skipped when they are 0. A reader cannot
        /// tell an explicit 0 apart from an absent field.
        /// </summary>
        [DefaultValue(default(uint))]
        [ProtoMember(2, IsRequired = false, Name = @"online", DataFormat = DataFormat.TwosComplement)]
        public uint online
        {
            get { return _online; }
            set { _online = value; }
        }
        /// <summary>
        /// Skipped when null. When it is set, it is written as a length-delimited submessage under
        /// tag 3 using Playerinfo's own contract, including its required fields.
        /// </summary>
        [DefaultValue(null)]
        [ProtoMember(3, IsRequired = false, Name = @"base_info", DataFormat = DataFormat.Default)]
        public Playerinfo base_info
        {
            get { return _base_info; }
            set { _base_info = value; }
        }
        [DefaultValue(default(uint))]
        [ProtoMember(4, IsRequired = false, Name = @"process", DataFormat = DataFormat.TwosComplement)]
        public uint process
        {
            get { return _process; }
            set { _process = value; }
        }
        [DefaultValue(default(uint))]
        [ProtoMember(5, IsRequired = false, Name = @"team", DataFormat = DataFormat.TwosComplement)]
        public uint team
        {
            get { return _team; }
            set { _team = value; }
        }
        [DefaultValue(default(uint))]
        [ProtoMember(6, IsRequired = false, Name = @"sid", DataFormat = DataFormat.TwosComplement)]
        public uint sid
        {
            get { return _sid; }
            set { _sid = value; }
        }
        /// <summary>
        /// Same pattern as club: initialized to "" and skipped on output when empty.
        /// </summary>
        [DefaultValue("")]
        [ProtoMember(7, IsRequired = false, Name = @"sname", DataFormat = DataFormat.Default)]
        public string sname
        {
            get { return _sname; }
            set { _sname = value; }
        }
    }

    /// <summary>
    /// A fight room. It holds a string id, its creation time, the ordered player list, two required
    /// state numbers, and optional owner and robot strings.
    /// </summary>
    [Serializable, ProtoContract(Name = @"Room")]
    public class Room : IExtensible
    {

        private string _roomid;
        /// <summary>
        /// Read-only list, so deserialized Players are appended to this instance and their order on
        /// the wire is kept.
        /// </summary>
        private readonly List<Player> _players = new List<Player>();
        private ulong _init_time;
        private uint _status;
        private uint _process;
        private string _owner = string.Empty;
        private string _robot = string.Empty;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        [ProtoMember(1, IsRequired = true, Name = @"roomid", DataFormat = DataFormat.Default)]
        public string roomid
        {
            get { return _roomid; }
            set { _roomid = value; }
        }
        /// <summary>
        /// A ulong with TwosComplement is an unsigned varint, using one to ten bytes depending on
        /// its size.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"init_time", DataFormat = DataFormat.TwosComplement)]
        public ulong init_time
        {
            get { return _init_time; }
            set { _init_time = value; }
        }

        /// <summary>
        /// Repeated nested messages: each Player is its own length-delimited field-3 entry. An
        /// empty room writes no players tag at all.
        /// </summary>
        [ProtoMember(3, Name = @"players", DataFormat = DataFormat.Default)]
        public List<Player> players
        {
            get { return _players; }
        }

        /// <summary>
        /// status and process are required, so both are always written, even as 0.
        /// </summary>
        [ProtoMember(4, IsRequired = true, Name = @"status", DataFormat = DataFormat.TwosComplement)]
        public uint status
        {
            get { return _status; }
            set { _status = value; }
        }
        [ProtoMember(5, IsRequired = true, Name = @"process", DataFormat = DataFormat.TwosComplement)]
        public uint process
        {
            get { return _process; }
            set { _process = value; }
        }
        /// <summary>
        /// owner and robot follow the empty-string default pattern and are omitted when empty.
        /// </summary>
        [DefaultValue("")]
        [ProtoMember(6, IsRequired = false, Name = @"owner", DataFormat = DataFormat.Default)]
        public string owner
        {
            get { return _owner; }
            set { _owner = value; }
        }
        [DefaultValue("")]
        [ProtoMember(7, IsRequired = false, Name = @"robot", DataFormat = DataFormat.Default)]
        public string robot
        {
            get { return _robot; }
            set { _robot = value; }
        }
    }

    /// <summary>
    /// Join request that names the target room by its string id and carries the joining Player in
    /// full.
    /// </summary>
    [Serializable, ProtoContract(Name = @"Message_JOIN_FIGHT_REQ")]
    public class Message_JOIN_FIGHT_REQ : IExtensible
    {

        private string _roomid;
        private Player _player;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        [ProtoMember(1, IsRequired = true, Name = @"roomid", DataFormat = DataFormat.Default)]
        public string roomid
        {
            get { return _roomid; }
            set { _roomid = value; }
        }
        /// <summary>
        /// Required, so the serializer always writes this field and the embedded Player's own
        /// required fields with it.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"player", DataFormat = DataFormat.Default)]
        public Player player
        {
            get { return _player; }
            set { _player = value; }
        }
    }

    /// <summary>
    /// Join reply whose only content is the resulting Room with its full player list.
    /// </summary>
    [Serializable, ProtoContract(Name = @"Message_JOIN_FIGHT_RESP")]
    public class Message_JOIN_FIGHT_RESP : IExtensible
    {

        private Room _room;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        [ProtoMember(1, IsRequired = true, Name = @"room", DataFormat = DataFormat.Default)]
        public Room room
        {
            get { return _room; }
            set { _room = value; }
        }
    }

    /// <summary>
    /// Ready request carrying a client timestamp and a process number. Both are required and always
    /// written.
    /// </summary>
    [Serializable, ProtoContract(Name = @"Message_READY_FIGHT_REQ")]
    public class Message_READY_FIGHT_REQ : IExtensible
    {

        private ulong _client_time;
        private uint _process;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        [ProtoMember(1, IsRequired = true, Name = @"client_time", DataFormat = DataFormat.TwosComplement)]
        public ulong client_time
        {
            get { return _client_time; }
            set { _client_time = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"process", DataFormat = DataFormat.TwosComplement)]
        public uint process
        {
            get { return _process; }
            set { _process = value; }
        }
    }

    /// <summary>
    /// Ready reply that holds a client_time and a server_time side by side, both required unsigned
    /// varints, so a receiver can compare the two clocks.
    /// </summary>
    [Serializable, ProtoContract(Name = @"Message_READY_FIGHT_RESP")]
    public class Message_READY_FIGHT_RESP : IExtensible
    {

        private ulong _client_time;
        private ulong _server_time;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        [ProtoMember(1, IsRequired = true, Name = @"client_time", DataFormat = DataFormat.TwosComplement)]
        public ulong client_time
        {
            get { return _client_time; }
            set { _client_time = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"server_time", DataFormat = DataFormat.TwosComplement)]
        public ulong server_time
        {
            get { return _server_time; }
            set { _server_time = value; }
        }
    }

    /// <summary>
    /// System request where only msg is required. valid_time and type are dropped from the output
    /// when they are 0.
    /// </summary>
    [Serializable, ProtoContract(Name = @"Message_SYS_FIGHT_REQ")]
    public class Message_SYS_FIGHT_REQ : IExtensible
    {

        private string _msg;
        private ulong _valid_time;
        private uint _type;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        [ProtoMember(1, IsRequired = true, Name = @"msg", DataFormat = DataFormat.Default)]
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        [DefaultValue(default(ulong))]
        [ProtoMember(2, IsRequired = false, Name = @"valid_time", DataFormat = DataFormat.TwosComplement)]
        public ulong valid_time
        {
            get { return _valid_time; }
            set { _valid_time = value; }
        }
        [DefaultValue(default(uint))]
        [ProtoMember(3, IsRequired = false, Name = @"type", DataFormat = DataFormat.TwosComplement)]
        public uint type
        {
            get { return _type; }
            set { _type = value; }
        }
    }

    /// <summary>
    /// General notification in which server_time is the only required member. Every other field,
    /// including the nested room, is optional and omitted at its default.
    /// </summary>
    [Serializable, ProtoContract(Name = @"Message_FIGHT_NOTIFIER_RESP")]
    public class Message_FIGHT_NOTIFIER_RESP : IExtensible
    {

        private string _msg = string.Empty;
        private ulong _server_time;
        private string _playerid = string.Empty;
        private ulong _valid_time;
        private uint _type;
        private Room _room;
        /// <summary>
        /// Declared before _err, but its property carries tag 8 and err carries tag 7. The wire
        /// order and compatibility follow the tags, not this declaration order.
        /// </summary>
        private uint _process;
        private string _err = string.Empty;
        private string _owner = string.Empty;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        [DefaultValue("")]
        [ProtoMember(1, IsRequired = false, Name = @"msg", DataFormat = DataFormat.Default)]
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        /// <summary>
        /// Always written, so every notification includes a server timestamp even when all the
        /// other fields are left at their defaults.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"server_time", DataFormat = DataFormat.TwosComplement)]
        public ulong server_time
        {
            get { return _server_time; }
            set { _server_time = value; }
        }
        [DefaultValue("")]
        [ProtoMember(3, IsRequired = false, Name = @"playerid", DataFormat = DataFormat.Default)]
        public string playerid
        {
            get { return _playerid; }
            set { _playerid = value; }
        }
        [DefaultValue(default(ulong))]
        [ProtoMember(4, IsRequired = false, Name = @"valid_time", DataFormat = DataFormat.TwosComplement)]
        public ulong valid_time
        {
            get { return _valid_time; }
            set { _valid_time = value; }
        }
        [DefaultValue(default(uint))]
        [ProtoMember(5, IsRequired = false, Name = @"type", DataFormat = DataFormat.TwosComplement)]
        public uint type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// Skipped when null, so a notification carries a Room only when one has been assigned.
        /// </summary>
        [DefaultValue(null)]
        [ProtoMember(6, IsRequired = false, Name = @"room", DataFormat = DataFormat.Default)]
        public Room room
        {
            get { return _room; }
            set { _room = value; }
        }
        [DefaultValue("")]
        [ProtoMember(7, IsRequired = false, Name = @"err", DataFormat = DataFormat.Default)]
        public string err
        {
            get { return _err; }
            set { _err = value; }
        }
        [DefaultValue(default(uint))]
        [ProtoMember(8, IsRequired = false, Name = @"process", DataFormat = DataFormat.TwosComplement)]
        public uint process
        {
            get { return _process; }
            set { _process = value; }
        }
        [DefaultValue("")]
        [ProtoMember(9, IsRequired = false, Name = @"owner", DataFormat = DataFormat.Default)]
        public string owner
        {
            get { return _owner; }
            set { _owner = value; }
        }
    }

    /// <summary>
    /// Process request in which only win is required. process, dmg and time are omitted when they
    /// equal 0 or "".
    /// </summary>
    [Serializable, ProtoContract(Name = @"Message_PROCESS_FIGHT_REQ")]
    public class Message_PROCESS_FIGHT_REQ : IExtensible
    {

        private uint _process;
        private uint _win;
        private string _dmg = string.Empty;
        private uint _time;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        [DefaultValue(default(uint))]
        [ProtoMember(1, IsRequired = false, Name = @"process", DataFormat = DataFormat.TwosComplement)]
        public uint process
        {
            get { return _process; }
            set { _process = value; }
        }
        /// <summary>
        /// Required, so win = 0 is still written, while process = 0 above is not. A receiver
        /// therefore always finds tag 2.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"win", DataFormat = DataFormat.TwosComplement)]
        public uint win
        {
            get { return _win; }
            set { _win = value; }
        }
        [DefaultValue("")]
        [ProtoMember(3, IsRequired = false, Name = @"dmg", DataFormat = DataFormat.Default)]
        public string dmg
        {
            get { return _dmg; }
            set { _dmg = value; }
        }
        [DefaultValue(default(uint))]
        [ProtoMember(4, IsRequired = false, Name = @"time", DataFormat = DataFormat.TwosComplement)]
        public uint time
        {
            get { return _time; }
            set { _time = value; }
        }
    }

    /// <summary>
    /// Server reply listing Players along with optional err and robot strings. An empty players
    /// list writes no tag 1 entries.
    /// </summary>
    [Serializable, ProtoContract(Name = @"Message_JS_SERVER_RESP")]
    public class Message_JS_SERVER_RESP : IExtensible
    {

        private readonly List<Player> _players = new List<Player>();
        private string _err = string.Empty;
        private string _robot = string.Empty;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        [ProtoMember(1, Name = @"players", DataFormat = DataFormat.Default)]
        public List<Player> players
        {
            get { return _players; }
        }

        [DefaultValue("")]
        [ProtoMember(2, IsRequired = false, Name = @"err", DataFormat = DataFormat.Default)]
        public string err
        {
            get { return _err; }
            set { _err = value; }
        }
        [DefaultValue("")]
        [ProtoMember(3, IsRequired = false, Name = @"robot", DataFormat = DataFormat.Default)]
        public string robot
        {
            get { return _robot; }
            set { _robot = value; }
        }
    }

}
