/*
 * Searches a GameObject hierarchy depth-first, checking each object before its children, and
 * returns the first object, including the root, that the predicate accepts. It returns null when
 * nothing matches or when either argument is null.
 */
using UnityEngine;

public static class UnityExtension {
    public delegate bool FindChildDelegate(GameObject obj);

    static public GameObject FindChild(this GameObject gameObj, FindChildDelegate findChild) {
        if (gameObj == null || findChild == null) {
            return null;
        }

        if (findChild(gameObj)) {
            return gameObj;
        }

        Transform transObj = gameObj.transform;
        int childCount = transObj.childCount;

        for (int i = 0; i < childCount; i++) {
            var objRet = FindChild(transObj.GetChild(i).gameObject, findChild);
            if (objRet != null) {
                return objRet;
            }
        }

        return null;
    }
}
