/*
 * Common base of the game's own scene components (movers, skill bars).
 */
using UnityEngine;

public class MonoBase : MonoBehaviour
{
}
