//数据类型：公会聊天室
/* 公会聊天室表
 * */

public class JDRoomType
{
    /// <summary>
    /// The id and RoomCode are strings, with room_id kept as an int.
    /// </summary>
    public string id;
    public int room_id;
    public string RoomCode;
}
