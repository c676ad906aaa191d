/*
 * Endianness choice stored in one byte; Little is zero, the default.
 */
namespace WebSocketSharp
{
   public enum ByteOrder : byte
   {
      Little = 0,
      Big = 1
   }
}
