/// <summary>
/// The union task requests (NetworkCmd's union commands).
/// </summary>
public enum ProtoIndexDefine : uint
{
    E_RESP_CLUB_TASKLIST = (uint)NetworkFrame.NetworkCmd.NC_MSG_CLUB_TASK_DATA,
    E_RESP_CLUB_TAKSCHALLENGE = (uint)NetworkFrame.NetworkCmd.NC_MSG_CLUB_TASK_START,
    E_RESP_CLUB_TASKGETREWARD = (uint)NetworkFrame.NetworkCmd.NC_MSG_CLUB_TASK_REWARD,
    E_RESP_ANNEX_JOINLIST = (uint)NetworkFrame.NetworkCmd.NC_MSG_CLUB_MAIN_MEMBER,
}
