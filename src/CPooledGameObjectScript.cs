/*
 * Holds pooling data for a spawned object: prefab key, pooled behaviours and default scale.
 */
using UnityEngine;

public class CPooledGameObjectScript : MonoBehaviour {

    public string m_prefabKey;

    [HideInInspector]
    public IPooledMonoBehaviour[] m_pooledMonoBehaviours = null;

    [HideInInspector]
    public Vector3 m_defaultScale;
}
