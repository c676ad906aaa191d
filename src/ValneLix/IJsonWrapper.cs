/*
 * A JSON value holder that the mapper can fill: LitJson's wrapper contract under the program's
 * namespace.
 */
namespace ValneLix
{
    public interface IJsonWrapper : LitJson.IJsonWrapper
    {
    }
}
