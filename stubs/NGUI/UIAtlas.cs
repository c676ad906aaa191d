// Stand-in for NGUI's UIAtlas: the sprite sheet that sprites name their sprites in. No art.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
