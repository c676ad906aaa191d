/*
 * Pools unit GameObjects per requested component type. GetInstance reactivates an idle entry with
 * the same unit name. Otherwise it creates one through UIHandler and records it as in use, reusing
 * a slot whose object was destroyed. Return marks in-use entries holding the given object idle and
 * deactivates them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using GameCore;

public class GameObjectAvalibleInfo
{
    /// <summary>
    /// True means the entry is idle and may be handed out.
    /// </summary>
    public bool IsAvalible = false;
    public GameObject Object;
    public string UnitName;
}

public class UnitPoolMgr: Single<UnitPoolMgr>
{
    /// <summary>
    /// Keyed by the requested component type, so one unit name asked for with two types gets
    /// separate entries.
    /// </summary>
    Dictionary<Type, List<GameObjectAvalibleInfo>> mTypePool = new Dictionary<Type, List<GameObjectAvalibleInfo>>();

    public T GetInstance<T>(string unitName) where T : Component
    {
        // Ends up holding the last idle slot with a matching name whose object is gone.
        int firstFailsedIndex = -1;
        if(mTypePool.ContainsKey(typeof(T)))
        {
            var pools = mTypePool[typeof(T)];
            if(pools == null)
            {
                pools = new List<GameObjectAvalibleInfo>();
                mTypePool[typeof(T)] = pools;
            }

            for(int i = 0, max = pools.Count; i < max; ++i)
            {
                if (pools[i].IsAvalible && pools[i].UnitName == unitName)
                {
                    // Unity's null check also catches destroyed objects.
                    if(pools[i].Object != null)
                    {
                        pools[i].IsAvalible = false;
                        pools[i].Object.SetActive(true);
                        return pools[i].Object.GetComponent<T>();
                    }
                    else
                    {
                        firstFailsedIndex = i;
                    }
                }
            }
        }

        if (!mTypePool.ContainsKey(typeof(T)) )
        {
            mTypePool.Add(typeof(T), new List<GameObjectAvalibleInfo>());
        }

        // If creation fails, null is returned and no entry is added.
        GameObject retObj = Single<UIHandler>.Instance.GetUnitInstance(unitName);
        if (retObj != null)
        {
            var tmpList = mTypePool[typeof(T)];
            if (firstFailsedIndex >= 0)
            {
                tmpList[firstFailsedIndex].IsAvalible = false;
                tmpList[firstFailsedIndex].Object = retObj;
                tmpList[firstFailsedIndex].UnitName = unitName;
            }
            else
            {
                tmpList.Add(new GameObjectAvalibleInfo() {IsAvalible = false, Object = retObj, UnitName = unitName });
            }

            return retObj.GetComponent<T>();
        }

        return null;
    }

    public void Return(GameObject go)
    {
        // Only in-use entries match, so a second Return of the same object, or one not from the
        // pool, changes nothing.
        foreach (var list in mTypePool.Values)
        {
            for (int i = 0, max = list.Count; i < max; ++i)
            {
                if(!list[i].IsAvalible && list[i].Object == go)
                {
                    list[i].IsAvalible = true;
                    list[i].Object.SetActive(false);
                }
            }
        }
    }

}
