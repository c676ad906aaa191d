/// <summary>
/// Static holder of three event-name strings, kept as mutable fields rather than constants.
/// </summary>
public static class MessageCenterSceName
{
    public static string CLIENT_IO_PACKET_IOPACKET_ERRORED_TO_IO="clientIO-packet-ioPacket-erroredTo-io";
    public static string CLIENT_SOCKET_PACKET_ERRORED = "client-socket-packet-errored";
    public static string SOCKET_PACKET_EVENT = "socket-packet-event";
}
