/*
 * Holds debug arrays that can be edited in the inspector, and returns a cached scene instance. It
 * searches the scene again on each call while none exists.
 */
using UnityEngine;

public class Debuger : MonoBehaviour
{

    public Vector3[] VecList;
    public float[] floatList;
    public int[] intList;
    public string[] strList;

    private static Debuger m_single = null;
    public static Debuger GetSingle()
    {
        if (m_single == null)
        {
            m_single = GameObject.FindObjectOfType<Debuger>();
        }
        return m_single;
    }

}
