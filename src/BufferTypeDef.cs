/// <summary>
/// BufferTypeDef_Invalid and DEFAULT are aliases of NONE, so all three equal 0.
/// </summary>
public enum BufferTypeDef
{
    NONE,
    BUFFER,
    DEBUFFER,
    BufferTypeDef_Invalid = NONE,
    DEFAULT = NONE
}
