/*
 * Singleton base for components that live on a scene object. Instance finds the component in the
 * scene on first read and keeps it; it stays null when no such object exists. Release and Destroy
 * remove the object and forget it, so the next read looks the scene up again.
 */
using UnityEngine;

namespace GameCore
{
    public class MonoSingle<T> : MonoBehaviour where T : MonoSingle<T>
    {
        private static T mInstance = null;

        public static T Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = Object.FindObjectOfType(typeof(T)) as T;
                }
                return mInstance;
            }
        }

        public void Release()
        {
            Destroy();
        }

        public void Destroy()
        {
            if (mInstance == this)
            {
                mInstance = null;
            }
            Object.Destroy(gameObject);
        }
    }
}
