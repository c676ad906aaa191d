/*
 * Declares an empty utility class and a component holding one GameObject reference.
 */
using UnityEngine;

public class TransformUtils
{
}

public class PrefabReference : MonoBehaviour
{
	public GameObject target;
}
