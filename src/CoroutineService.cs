/*
 * Lets code without its own MonoBehaviour start coroutines on one shared container, created on
 * first use and kept across scene loads.
 */
using UnityEngine;
using System.Collections;

public static class CoroutineService
{
    private static CoroutineContainer continer = null;

    public static CoroutineContainer Continer
    {
        get
        {
            // Unity's == also treats a destroyed container as null, so a new one is made then.
            if (continer == null)
            {
                GameObject obj = new GameObject();
                GameObject.DontDestroyOnLoad(obj);
                obj.name = "TaskContiner";
                continer = obj.AddComponent<CoroutineContainer>();
            }
            return continer;
        }
    }

    public static Coroutine Start(IEnumerator coroutine)
    {
        return Continer.StartCoroutine(coroutine);
    }
}

public class CoroutineContainer : MonoBehaviour
{
    public CoroutineContainer() { }
}
