/// <summary>
/// Single-method contract; implementers supply a parameterless Register with no return value.
/// </summary>
public interface ILuaWrap
{
    void Register();
}
