/*
 * Reserved frame bit value, Off as zero or On as one.
 */
namespace WebSocketSharp
{
   enum Rsv : byte
   {
      Off = 0,

      On = 1
   }
}
