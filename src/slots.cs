/*
 * Shows a centred row of slots where only the current one is lit.
 */
using UnityEngine;
using GameCore;
using ResourceLoad;
using System.Collections.Generic;

public class slots : Node
{
    public List<GameObject> slotList;
    public List<UISprite> lights;

    public void SetInfo(int curIndex, int max)
    {
        // Centres the row at 30 units per slot: max 5 gives x = -75, and max 3 gives x = -45.
        Trans.localPosition = new Vector3(-max * 30 / 2, 14 , 0);
        for (int i = 0; i < slotList.Count; ++i)
        {
            if (i < max)
            {
                // Only the slot equal to curIndex is lit. Slots below max are shown and the rest
                // are hidden.
                if (i == curIndex)
                {
                    lights[i].enabled = true;
                }
                else
                {
                    lights[i].enabled = false;
                }
                slotList[i].SetActive(true);
            }
            else
            {
                slotList[i].SetActive(false);
            }
        }
    }
}
