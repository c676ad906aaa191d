/*
 * Frame opcodes; values 3 to 7 and above 10 are unnamed.
 */
namespace WebSocketSharp
{
  public enum Opcode : byte
  {
    Cont = 0,
    Text = 1,
    Binary = 2,
    Close = 8,
    Ping = 9,
    Pong = 10
  }
}
