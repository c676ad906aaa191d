/*
 * Frame FIN bit value; Final marks a message's last fragment.
 */
namespace WebSocketSharp
{
   enum Fin : byte
   {
      More = 0,

      Final = 1
   }
}
