/// <summary>
/// Five message types numbered 0 to 4, with TEXT first and default.
/// </summary>
public enum MSG_TYPE
{
	TEXT,
	MEDIA,
	ARGS,
	SYS,
	INVIT,
}
