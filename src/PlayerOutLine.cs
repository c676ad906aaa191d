using UnityEngine;

/// <summary>
/// The outline drawn around the player's role in the city; Set shows or hides it.
/// </summary>
public class PlayerOutLine : MonoBehaviour
{
    public void Set(bool show)
    {
        enabled = show;
    }
}
