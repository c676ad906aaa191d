/// <summary>
/// Socket message ids fall in three ranges: 20000s for room and queue traffic, 30000 to start a
/// fight, and 10000s for fight sync. Paired requests take even ids, each response being its request
/// plus one, while notifier messages stand alone on an even id.
/// </summary>
public enum SocketMsgType
{
	//. START R2_COMMON
	
	JOIN_ROOM_REQ = 20000,
	JOIN_ROOM_RESP = 20001,
	
	
	CHAT_ROOM_REQ = 20002,
	CHAT_ROOM_RESP = 20003,
	
	
	START_QUEUE_REQ = 20004,
	START_QUEUE_RESP = 20005,
	
	
	SINGLE_QUEUE_REQ = 20006,
	SINGLE_QUEUE_RESP = 20007,
	
	
	/// <summary>
	/// Stands alone on an even id; the next pair starts at 20012.
	/// </summary>
	ROOM_NOTIFIER_RESP = 20008,
	
	
	QUIT_QUEUE_REQ = 20012,
	QUIT_QUEUE_RESP = 20013,
	
	KICK_ROOM_REQ = 20014,
	KICK_ROOM_RESP = 20015,
	
	
	SINGLE_QUIT_REQ = 20016,
	SINGLE_QUIT_RESP = 20017,
	
	
	UPDATE_PING_REQ = 20018,
	UPDATE_PING_RESP = 20019,
	
	
	ENTER_FIGHT_REQ = 20020,
	ENTER_FIGHT_RESP = 20021,
	
	//. STOP R2_COMMON

	
	//. START R3_FIGHT
	
	START_FIGHT_REQ = 30000,
	
	//. STOP R3_FIGHT
	
	
	//. START R4_FIGHT
	
	JOIN_FIGHT_REQ = 10000,
	JOIN_FIGHT_RESP = 10001,
	
	
	SYS_FIGHT_REQ = 10002,
	SYS_FIGHT_RESP = 10003,
	
	/// <summary>
	/// Stands alone; 10005 has no member, and the next pair starts at 10006.
	/// </summary>
	FIGHT_MOTIFIER_RESP = 10004,
	
	
	PROCESS_FIGHT_REQ = 10006,
	PROCESS_FIGHT_RESP = 10007,
	
	
	READY_FIGHT_REQ = 10008,
	READY_FIGHT_RESP = 10009,
	
	
	SYS_MAIN_FIGHT_REQ = 10010,
	SYS_MAIN_FIGHT_RESP = 10011,
	
	
	RECONNECT_FIGHT_REQ = 10012,
	RECONNECT_FIGHT_RESP = 10013,
	
	
	MASTER_BEAT_REQ = 10014,
	MASTER_BEAT_RESP = 10015,
	
	SAVE_FIGHT_REQ = 10016,
	SAVE_FIGHT_RESP = 10017,
	
	LOAD_FIGHT_REQ = 10018,
	LOAD_FIGHT_RESP = 10019,
	
	//. STOP R4_FIGHT
}
