/// <summary>
/// Four buffer kinds numbered 0 to 3, DOT first and SPE last.
/// </summary>
public enum BufferType
{
	DOT,
	HUDUN,
	EFFECT,
	SPE
}
