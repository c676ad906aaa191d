/// <summary>
/// The buy request of the energy, gold and challenge pages.
/// </summary>
public enum PacketType : uint
{
    BUY = (uint)NetworkFrame.NetworkCmd.NC_MSG_BUY_ITEM,
}
