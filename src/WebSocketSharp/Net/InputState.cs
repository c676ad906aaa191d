/*
 * Request parsing position: request line first, then header lines.
 */
namespace WebSocketSharp.Net {
	internal enum InputState {
		RequestLine,
		Headers
	}
}
