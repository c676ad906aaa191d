/*
 * States a chunked-body reader passes through, ending with the trailer.
 */
namespace WebSocketSharp.Net {
	internal enum InputChunkState {
		None,
		Body,
		BodyFinished,
		Trailer
	}
}
