/// <summary>
/// Three parameterless void hooks an implementer supplies: OnCreate, OnGet and OnRecycle.
/// </summary>
public interface IPooledMonoBehaviour
{
    void OnCreate();
    void OnGet();
    void OnRecycle();
}
