/*
 * Declares the protobuf-net message contracts for room matching. They cover joining a room,
 * queueing alone, kicking a player and reporting ping. They also cover notifications carrying room
 * and fight-server details, and per-player rating results. ProtoMember tags, not property names,
 * identify each field on the wire, so renumbering breaks compatibility with the other side.
 * Required members are written even at their default; optional members carry a DefaultValue and
 * are left out when they equal it. Each class keeps an extension object so undeclared fields
 * survive a decode and re-encode.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ElnoDor
{
  /// <summary>
  /// Room join request. roomid, player, gkid and type are always sent; owner and clubid are left
  /// off the wire while they are 0.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Message_JOIN_ROOM_REQ")]
  public class Message_JOIN_ROOM_REQ : global::ProtoBuf.IExtensible
  {
    public Message_JOIN_ROOM_REQ() {}
    
    private uint _roomid;
    /// <summary>
    /// TwosComplement on a uint is a plain varint, so an id below 128 takes one byte and 300 takes
    /// two.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"roomid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint roomid
    {
      get { return _roomid; }
      set { _roomid = value; }
    }
    private Player _player;
    /// <summary>
    /// Nested message; the Default format writes it as a length-prefixed sub-message.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"player", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public Player player
    {
      get { return _player; }
      set { _player = value; }
    }
    private uint _gkid;
    [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"gkid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint gkid
    {
      get { return _gkid; }
      set { _gkid = value; }
    }
    /// <summary>
    /// default(uint) is 0, so an owner of 0 is not sent, and a message without this field reads
    /// back as 0.
    /// </summary>
    private uint _owner = default(uint);
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"owner", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(uint))]
    public uint owner
    {
      get { return _owner; }
      set { _owner = value; }
    }
    private uint _type;
    [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint type
    {
      get { return _type; }
      set { _type = value; }
    }
    private uint _clubid = default(uint);
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"clubid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(uint))]
    public uint clubid
    {
      get { return _clubid; }
      set { _clubid = value; }
    }
  
    /// <summary>
    /// Holds unknown fields met while decoding. Extensible.GetExtensionObject creates it lazily,
    /// and only when createIfMissing is true.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    /// <summary>
    /// Explicit interface implementation, so it stays off the class's public surface.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Message_JOIN_ROOM_RESP")]
  public class Message_JOIN_ROOM_RESP : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Join reply; its only field is the joined room, as one required nested message.
    /// </summary>
    public Message_JOIN_ROOM_RESP() {}
    
    private Room _room;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"room", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public Room room
    {
      get { return _room; }
      set { _room = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
  
  /// <summary>
  /// Solo queue request. Its tags differ from the join request (gkid is 2 here and 3 there), so the
  /// two are not wire-compatible even though they share fields.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Message_SINGLE_QUEUE_REQ")]
  public class Message_SINGLE_QUEUE_REQ : global::ProtoBuf.IExtensible
  {
    public Message_SINGLE_QUEUE_REQ() {}
    
    private Player _player;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"player", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public Player player
    {
      get { return _player; }
      set { _player = value; }
    }
    private uint _gkid;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"gkid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint gkid
    {
      get { return _gkid; }
      set { _gkid = value; }
    }
    /// <summary>
    /// Optional club id; 0 is not sent.
    /// </summary>
    private uint _clubid = default(uint);
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"clubid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(uint))]
    public uint clubid
    {
      get { return _clubid; }
      set { _clubid = value; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Message_KICK_ROOM_REQ")]
  public class Message_KICK_ROOM_REQ : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Kick request that names the player by a string id in required tag 1.
    /// </summary>
    public Message_KICK_ROOM_REQ() {}
    
    private string _playerid;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"playerid", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string playerid
    {
      get { return _playerid; }
      set { _playerid = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Message_UPDATE_PING_REQ")]
  public class Message_UPDATE_PING_REQ : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// Ping report. Because the field is required, a ping of 0 is still written.
    /// </summary>
    public Message_UPDATE_PING_REQ() {}
    
    private uint _ping;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"ping", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint ping
    {
      get { return _ping; }
      set { _ping = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Room notification: a required room, then optional strings for fight id, host, port, error and
  /// robot in tags 2 to 6.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Message_ROOM_NOTIFIER_RESP")]
  public class Message_ROOM_NOTIFIER_RESP : global::ProtoBuf.IExtensible
  {
    public Message_ROOM_NOTIFIER_RESP() {}
    
    private Room _room;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"room", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public Room room
    {
      get { return _room; }
      set { _room = value; }
    }
    /// <summary>
    /// Each string here defaults to string.Empty with DefaultValue(""). An empty value is not sent,
    /// and an absent one reads as empty rather than null.
    /// </summary>
    private string _fightid = string.Empty;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"fightid", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string fightid
    {
      get { return _fightid; }
      set { _fightid = value; }
    }
    private string _fhost = string.Empty;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"fhost", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string fhost
    {
      get { return _fhost; }
      set { _fhost = value; }
    }
    /// <summary>
    /// The port is a string field, so any numeric use needs parsing.
    /// </summary>
    private string _fport = string.Empty;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"fport", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string fport
    {
      get { return _fport; }
      set { _fport = value; }
    }
    private string _err = string.Empty;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"err", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string err
    {
      get { return _err; }
      set { _err = value; }
    }
    private string _robot = string.Empty;
    [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"robot", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string robot
    {
      get { return _robot; }
      set { _robot = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Carries the same five strings as the room notification but no room. Every tag is one lower
  /// (fightid is 1 here and 2 there), so decoding one message as the other misplaces fields.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Message_JS_SERVER_RESP")]
  public class Message_JS_SERVER_RESP : global::ProtoBuf.IExtensible
  {
    public Message_JS_SERVER_RESP() {}
    
    private string _fightid = string.Empty;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"fightid", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string fightid
    {
      get { return _fightid; }
      set { _fightid = value; }
    }
    private string _fhost = string.Empty;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"fhost", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string fhost
    {
      get { return _fhost; }
      set { _fhost = value; }
    }
    private string _fport = string.Empty;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"fport", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string fport
    {
      get { return _fport; }
      set { _fport = value; }
    }
    private string _err = string.Empty;
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"err", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string err
    {
      get { return _err; }
      set { _err = value; }
    }
    private string _robot = string.Empty;
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"robot", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string robot
    {
      get { return _robot; }
      set { _robot = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// One player's rating entry; both uid and rate are required.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"USER_RATE")]
  public class USER_RATE : global::ProtoBuf.IExtensible
  {
    public USER_RATE() {}
    
    private string _uid;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"uid", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string uid
    {
      get { return _uid; }
      set { _uid = value; }
    }
    private uint _rate;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"rate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    public uint rate
    {
      get { return _rate; }
      set { _rate = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

  /// <summary>
  /// Rating reply: an optional error text, an optional rate, and a repeated list of per-player
  /// rates.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Message_JS_RATE_RESP")]
  public class Message_JS_RATE_RESP : global::ProtoBuf.IExtensible
  {
    public Message_JS_RATE_RESP() {}
    
    private string _err = string.Empty;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"err", DataFormat = global::ProtoBuf.DataFormat.Default), global::System.ComponentModel.DefaultValue("")]
    public string err
    {
      get { return _err; }
      set { _err = value; }
    }
    /// <summary>
    /// Optional rate; 0 is not written, and an absent rate reads as 0.
    /// </summary>
    private uint _rate = default(uint);
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"rate", DataFormat = global::ProtoBuf.DataFormat.TwosComplement), global::System.ComponentModel.DefaultValue(default(uint))]
    public uint rate
    {
      get { return _rate; }
      set { _rate = value; }
    }
    /// <summary>
    /// Repeated field backed by a readonly list with no setter. protobuf-net adds decoded entries
    /// to this existing list, and an empty list writes nothing.
    /// </summary>
    private readonly global::System.Collections.Generic.List<USER_RATE> _players = new global::System.Collections.Generic.List<USER_RATE>();
    [global::ProtoBuf.ProtoMember(3, Name=@"players", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<USER_RATE> players
    {
      get { return _players; }
    }
  
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
