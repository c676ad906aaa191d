using UnityEngine;

/// <summary>
/// Names a page on a prefab; FightPausePage's cheat opens the page t names.
/// </summary>
public class ProtoM : MonoBehaviour
{
    public string t;
}
