using UnityEngine;

public static class MonoUtil
{
    /// <summary>
    /// The first object of that name under root, searched depth first (root itself included).
    /// </summary>
    public static Transform FindRecursively(this Transform root, string name)
    {
        if (root.name == name)
        {
            return root;
        }
        foreach (Transform child in root)
        {
            Transform found = FindRecursively(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
