using System.Collections.Generic;
using GameCore;

/// <summary>
/// One rune as the server keeps it: key, static id, level, random attributes (rand) and its
/// inscriptions (attr, each a [group, level] pair), with the main effects its level gives.
/// An empty key is a rune the player doesn't own.
/// </summary>
public class RuneData
{
    public string key = string.Empty;
    public int id;
    public int lv;
    public List<int> rand = new List<int>();
    public List<List<int>> attr = new List<List<int>>();

    public JDruneList Data
    {
        get { return StaticDatar.G.m_runeList_dic.ContainsKey(id) ? StaticDatar.G.m_runeList_dic[id] : null; }
    }

    public bool IsEmpty
    {
        get { return string.IsNullOrEmpty(key); }
    }

    public int RandAttrId
    {
        get { return rand != null && rand.Count > 0 ? rand[0] : 0; }
    }

    /// <summary>
    /// Each main attribute grows by r a level, as BasicHelper.CalculateRune adds it: a=30, r=5 at
    /// level 4 gives 50.
    /// </summary>
    public List<AttrEffect> MainEffects
    {
        get
        {
            List<AttrEffect> effects = new List<AttrEffect>();
            JDruneList data = Data;
            if (data == null || data.mainAttr == null)
            {
                return effects;
            }
            for (int i = 0; i < data.mainAttr.Count; i++)
            {
                AttrEffect effect = new AttrEffect();
                effect.Initialize(data.mainAttr[i].i, data.mainAttr[i].a + data.mainAttr[i].r * lv);
                effects.Add(effect);
            }
            return effects;
        }
    }

    public void CopyFrom(RuneData other)
    {
        key = other.key;
        id = other.id;
        lv = other.lv;
        rand = other.rand == null ? null : new List<int>(other.rand);
        attr = new List<List<int>>();
        foreach (List<int> pair in other.attr)
        {
            attr.Add(pair == null ? null : new List<int>(pair));
        }
    }
}
