/*
 * Writes JSON text for the exporters; the writing is LitJson's.
 */
namespace ValneLix
{
    public class JsonWriter : LitJson.JsonWriter
    {
    }
}
