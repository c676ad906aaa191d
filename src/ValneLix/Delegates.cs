/*
 * Declares exporters that write a value to a JsonWriter, importers that turn one input into a
 * value, and a factory returning IJsonWrapper; the non-generic pairs are internal.
 */
namespace ValneLix
{
    //
    // Exporters
    //
    internal delegate void ExporterFunc(object obj, JsonWriter writer);

    public delegate void ExporterFunc<T>(T obj, JsonWriter writer);

    //
    // Importers
    //
    internal delegate object ImporterFunc(object input);

    public delegate TValue ImporterFunc<TJson, TValue>(TJson input);

    //
    // Factory
    //
    public delegate IJsonWrapper WrapperFactory();
}
