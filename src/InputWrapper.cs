using UnityEngine;

/// <summary>
/// The touches the movement controller reads.
/// </summary>
public static class InputWrapper
{
    public static Touch GetTouch(int index)
    {
        return Input.GetTouch(index);
    }
}
