/// <summary>
/// Three states 0 to 2 in order NORMAL, READY_OVER, GAME_OVER; NORMAL is default.
/// </summary>
public enum GameState
{
	NORMAL = 0,
	READY_OVER,
	GAME_OVER
}
