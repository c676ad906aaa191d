/// <summary>
/// The market's gift list and month card requests (NetworkCmd's market commands).
/// </summary>
public enum MSG_ID : uint
{
    MSG_ID_TEMPLATE_GIFT_RECEIVEPAYWEAL = (uint)NetworkFrame.NetworkCmd.NC_MSG_MARKET_RECEIVE_MONTH,
    MSG_ID_TEMPLATE_GIFT_GIFTALL = (uint)NetworkFrame.NetworkCmd.NC_MSG_SHOP_LIST,
}
