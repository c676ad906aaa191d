/// <summary>
/// Three levels numbered 0 to 2, so numerically Debug &lt; Info &lt; Error.
/// </summary>
public enum LogLevel
{ 
	Debug=0,
	Info,
	Error
}
