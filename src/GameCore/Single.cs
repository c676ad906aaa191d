/*
 * The shared singleton holder under the GameCore name, for callers that write
 * GameCore.Single<T>: the same lazily created instance as the global Single<T>.
 */
namespace GameCore
{
    public class Single<T> : global::Single<T> where T : new()
    {
    }
}
