/*
 * Frame mask bit value; Unmask is zero, the default.
 */
namespace WebSocketSharp
{
   enum Mask : byte
   {
      Unmask = 0,

      Mask = 1
   }
}
