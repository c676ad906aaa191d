/// <summary>
/// Declares queue, room and server enums, and callbacks for a bool result and for a socket
/// message's int status and byte payload.
/// </summary>
public enum QueueType
{
    NORMAL = 0,
    CUOHE,
}

public enum RoomType
{
    ARENA = 0,
    UNDER,
    ZHANCHANG,
    CLUBFUBEN,
    CLUB_POINT,
}

public enum ServerMode
{
    NORMAL = 0,
    BUSY,
    HOT,
}

public enum ServerState
{
    PREOPEN = 0,
    NORMAL = 1,
    REPAIR = 2,
    /// <summary>
    /// Jumps from 2 to 9, so casting 3 through 8 yields no named state.
    /// </summary>
    TEST = 9,
}

public enum ServerType
{
    PVE_3 = 0,
    PVP_1,
    PVP_3,
    NVN_5,
    NVN_8,
    PVEC_3,
    PVEC_2,
    PVE_2,
    PVE_1,
    PVPC_1,
}

public delegate void RecResultDel(bool _result);

public delegate void SocketMsgDel(int status, byte[] _stream);

public delegate void SocketSucDel(bool _result);
