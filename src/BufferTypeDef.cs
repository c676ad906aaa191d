public enum BufferTypeDef
{
    NONE,
    BUFFER,
    DEBUFFER
}
