// Stand-in for NGUI's UIAnchor: keeps an object at a side of the screen. Nothing to place here.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
