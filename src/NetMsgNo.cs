/// <summary>
/// The equipment level-up request.
/// </summary>
public enum NetMsgNo : uint
{
    GET_EQUIPLVUP = (uint)NetworkFrame.NetworkCmd.NC_MSG_EQUIP_LEVELUP,
}
