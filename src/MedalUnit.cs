/*
 * Draws a medal whose quality and level come from one integer in the node's data. It sets sprite
 * names on every listed widget group and activates only the level object that matches.
 * ExecuteInEditMode and the RefreshNow flag let the inspector trigger a redraw in the editor even
 * without data.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MedalUnit : UIPoolListNode
{
    public MedalQualityType QualityType;
    public bool RefreshNow = false;
    public MedalLevelType Level = MedalLevelType.Level1;
    [SerializeField]
    public List<MedalPartWidgets> MedalWidgetsList = new List<MedalPartWidgets>();
    public List<GameObject> LevelObjs = new List<GameObject>();

    public int Data
    {
        get
        {
            // Only a boxed int counts as data. Anything else reads as 0, and Refresh then keeps
            // the serialized QualityType and Level as they are.
            if (m_data != null && m_data.GetType() == typeof(int))
            {
                return (int)m_data;
            }
            return 0;
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        if (Data > 0)
        {
            // Each quality spans five levels. Data 7 gives quality (7-1)/5 floored = 1 and level
            // (7-1)%5+1 = 2, cast to the enum values with those numbers.
            QualityType = (MedalQualityType)Mathf.FloorToInt((Data - 1) / 5f);
            Level = (MedalLevelType)(Mathf.FloorToInt((Data - 1) % 5f) + 1);
        }
        for (int i = 0; i < MedalWidgetsList.Count; i++)
        {
            for (int j = 0; j < MedalWidgetsList[i].MainSprites.Count; j++)
            {
                // Levels 1 and 2 use main sprite variant "1"; levels 3 and above use variant "2".
                string num = (int)Level < 3 ? "1" : "2";
                MedalWidgetsList[i].MainSprites[j].spriteName = "HuiZhang" + QualityType.ToString() + num;
            }
            for (int j = 0; j < MedalWidgetsList[i].SmallWingSprites.Count; j++)
            {
                MedalWidgetsList[i].SmallWingSprites[j].spriteName = "HuiZhang" + QualityType.ToString() + "3";
            }
            for (int j = 0; j < MedalWidgetsList[i].PeakSprites.Count; j++)
            {
                MedalWidgetsList[i].PeakSprites[j].spriteName = "HuiZhang" + QualityType.ToString() + "5";
            }
            for (int j = 0; j < MedalWidgetsList[i].BigWingSprites.Count; j++)
            {
                MedalWidgetsList[i].BigWingSprites[j].spriteName = "HuiZhang" + QualityType.ToString() + "4";
            }
        }
        for (int i = 0; i < LevelObjs.Count; i++)
        {
            // LevelObjs is indexed from zero, so element i is active only when the level is i+1.
            LevelObjs[i].SetActive(i + 1 == (int)Level);
        }
    }

    void Update()
    {
        if (RefreshNow)
        {
            Refresh();
            // Clearing the flag after one refresh makes each toggle redraw once, rather than on
            // every frame.
            RefreshNow = false;
        }
    }

    [System.Serializable]
    public class MedalPartWidgets
    {
        public List<UISprite> MainSprites;
        public List<UISprite> SmallWingSprites;
        public List<UISprite> PeakSprites;
        public List<UISprite> BigWingSprites;
    }
}
