/*
 * Common base of the game's own scene components (movers, skill bars, views): Go and CachedTrans
 * are the component's object and transform.
 */
using UnityEngine;

public class MonoBase : MonoBehaviour
{
    public GameObject Go
    {
        get { return gameObject; }
    }

    public Transform CachedTrans
    {
        get { return transform; }
    }
}
