// Stand-in for NGUI's SpringPosition: only its finish callback type is used.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished();
}
