/*
 * Connection lifecycle states 0 to 3, ushort-backed, Connecting being default.
 */
namespace WebSocketSharp
{
  public enum WebSocketState : ushort
  {
    Connecting = 0,
    Open = 1,
    Closing = 2,
    Closed = 3
  }
}
