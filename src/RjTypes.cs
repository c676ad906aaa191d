/// <summary>
/// Two enums: Rj class kinds VALUE, COLL and STUCT, and value kinds STRING, INT and FLOAT.
/// </summary>
public enum RjClassType
{
    VALUE = 0,
    COLL,
    STUCT,
}

public enum RjValueType
{
    STRING = 0,
    INT,
    FLOAT,
}
