/*
 * Line-ending progress: tracks whether CR, then LF, has been seen.
 */
namespace WebSocketSharp.Net {
	internal enum LineState {
		None,
		CR,
		LF
	}
}
