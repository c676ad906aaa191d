using UnityEngine;

/// <summary>
/// A component that lives once, on an object made from a prefab the first time it is asked for
/// and kept across scene loads.
/// </summary>
public class PrefabSingleton<T> : MonoBehaviour where T : PrefabSingleton<T>
{
    private static T mInstance;

    protected static T Instance(string prefabPath)
    {
        if (mInstance == null)
        {
            GameObject go = (GameObject)Object.Instantiate(Resources.Load(prefabPath));
            Object.DontDestroyOnLoad(go);
            mInstance = go.GetComponent<T>();
            if (mInstance == null)
            {
                mInstance = go.AddComponent<T>();
            }
        }
        return mInstance;
    }
}
