/*
 * Compression choice stored in one byte; None is the zero default.
 */
namespace WebSocketSharp
{
   public enum CompressionMethod : byte
   {
      None,
      Deflate
   }
}
