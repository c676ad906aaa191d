/*
 * Defines a separate set of protobuf-net match contracts in their own namespace, with Player and
 * Room contract names that also appear in the fight messages but with different field layouts.
 * Player keeps flat stats here instead of a nested Playerinfo, and Room uses a numeric room id
 * plus a required gkid. These types are only compatible with peers using this same tag layout.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.ComponentModel;
namespace ElnoDor
{
    [Serializable, ProtoContract(Name = @"Player")]
    public class Player : IExtensible
    {

        private string _playerid;
        private string _name;
        private uint _zhiye;
        private uint _lv;
        private uint _power;
        private string _club = string.Empty;
        private uint _ping;
        private uint _rate;
        /// <summary>
        /// Not readonly and exposed through a setter, unlike the other lists, so callers may
        /// replace the whole list. Deserialization adds to whichever list instance is current at
        /// that moment.
        /// </summary>
        private List<int> _skin = new List<int>();
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        [ProtoMember(1, IsRequired = true, Name = @"playerid", DataFormat = DataFormat.Default)]
        public string playerid
        {
            get { return _playerid; }
            set { _playerid = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"name", DataFormat = DataFormat.Default)]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        [ProtoMember(3, IsRequired = true, Name = @"zhiye", DataFormat = DataFormat.TwosComplement)]
        public uint zhiye
        {
            get { return _zhiye; }
            set { _zhiye = value; }
        }
        [ProtoMember(4, IsRequired = true, Name = @"lv", DataFormat = DataFormat.TwosComplement)]
        public uint lv
        {
            get { return _lv; }
            set { _lv = value; }
        }
        [ProtoMember(5, IsRequired = true, Name = @"power", DataFormat = DataFormat.TwosComplement)]
        public uint power
        {
            get { return _power; }
            set { _power = value; }
        }
        [DefaultValue("")]
        [ProtoMember(6, IsRequired = false, Name = @"club", DataFormat = DataFormat.Default)]
        public string club
        {
            get { return _club; }
            set { _club = value; }
        }
        [DefaultValue(default(uint))]
        [ProtoMember(7, IsRequired = false, Name = @"ping", DataFormat = DataFormat.TwosComplement)]
        public uint ping
        {
            get { return _ping; }
            set { _ping = value; }
        }
        [DefaultValue(default(uint))]
        [ProtoMember(8, IsRequired = false, Name = @"rate", DataFormat = DataFormat.TwosComplement)]
        public uint rate
        {
            get { return _rate; }
            set { _rate = value; }
        }
        /// <summary>
        /// Repeated, unpacked int field: each skin value is written under its own tag 9 entry.
        /// </summary>
        [ProtoMember(9, Name = @"skin", DataFormat = DataFormat.TwosComplement)]
        public List<int> skin
        {
            get { return _skin; }
            set { _skin = value; }
        }
    }

    /// <summary>
    /// Match room keyed by a uint id. Its players list is read-only and filled by appending.
    /// </summary>
    [Serializable, ProtoContract(Name = @"Room")]
    public class Room : IExtensible
    {

        private uint _roomid;
        private readonly List<Player> _players = new List<Player>();
        private ulong _init_time;
        private uint _status;
        private uint _gkid;
        private IExtension extensionObject;

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        /// <summary>
        /// Numeric here, written as a varint, whereas the fight Room's roomid is a string. Messages
        /// of the two Room types cannot be read with each other's contract.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = @"roomid", DataFormat = DataFormat.TwosComplement)]
        public uint roomid
        {
            get { return _roomid; }
            set { _roomid = value; }
        }
        [ProtoMember(2, IsRequired = true, Name = @"init_time", DataFormat = DataFormat.TwosComplement)]
        public ulong init_time
        {
            get { return _init_time; }
            set { _init_time = value; }
        }

        [ProtoMember(3, Name = @"players", DataFormat = DataFormat.Default)]
        public List<Player> players
        {
            get { return _players; }
        }

        [ProtoMember(4, IsRequired = true, Name = @"status", DataFormat = DataFormat.TwosComplement)]
        public uint status
        {
            get { return _status; }
            set { _status = value; }
        }
        /// <summary>
        /// Required, so gkid is written even when it is 0.
        /// </summary>
        [ProtoMember(5, IsRequired = true, Name = @"gkid", DataFormat = DataFormat.TwosComplement)]
        public uint gkid
        {
            get { return _gkid; }
            set { _gkid = value; }
        }
    }
}
