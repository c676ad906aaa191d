/*
 * Extension methods that work out soul and soul-set attribute levels from the static tables and
 * the user's soul record. EffectInfo gives the level in effect now; for a set it is gated by how
 * many souls of its stage are active. PresentInfo gives the entry with the next id in
 * m_soulAttrEffect_dic, or the current entry when none follows. EffectOrigTargetValue pairs
 * current and next attributes for display. CanFullFill compares the owned item count against the
 * next level's requirement.
 */
using System.Collections.Generic;
using System.Linq;
using GameCore;

public static class SoulBookHelper
{
    /// <summary>
    /// Returns one [current, next] pair per attribute. With no current level the pairs are [null,
    /// next]. When current and next share a level, meaning no further entry exists, they are
    /// [current, null]. Otherwise each current attribute is paired with the DiffEffects entry of
    /// the same id, or with null.
    /// </summary>
    public static List<List<AttrEffect>> EffectOrigTargetValue(this JDsoulSet setInfo)
    {
        List<List<AttrEffect>> result = new List<List<AttrEffect>>();
        JDsoulAttrEffect EffectInfo = setInfo.EffectInfo();
        JDsoulAttrEffect PresentInfo = setInfo.PresentInfo();
        if (EffectInfo == null)
        {
            for (int i = 0; i < PresentInfo.attr.Count; i++)
            {
                result.Add(new List<AttrEffect>() { null,  PresentInfo.attr[i] });
            }
        }
        else if (EffectInfo.lv == PresentInfo.lv)
        {
            for (int i = 0; i < PresentInfo.attr.Count; i++)
            {
                result.Add(new List<AttrEffect>() {  EffectInfo.attr[i], null});
            }
        }
        else
        {
            List<AttrEffect> diff = BasicHelper.DiffEffects(PresentInfo.attr, EffectInfo.attr);
            for (int i = 0; i < EffectInfo.attr.Count; i++)
            {
                result.Add(new List<AttrEffect>() { EffectInfo.attr[i], null});
                AttrEffect found = null;
                for (int j = 0; j < diff.Count; j++)
                {
                    if (diff[j].id == EffectInfo.attr[i].id)
                    {
                        found = diff[j];
                        break;
                    }
                }
                result[i][1] = found;
                
            }
        }
        return result; 
    }

    /// <summary>
    /// Returns true only below max and when owned items cover the next level's num minus the stored
    /// soul value. For example, num 10 with a stored value of 4 needs at least 6 items.
    /// </summary>
    public static bool CanFullFill(this JDsoul soulInfo)
    {
        JDsoulAttrEffect nextLevelEffect = soulInfo.PresentInfo();
        if (nextLevelEffect == null) return false;

        string soulId = soulInfo.id.ToString();
        string soulKey = soulInfo.key.ToString(); 
        bool effectMax = GameCore.GameInfo.UserInfo.soul.GetDataElement<string, int>(soulId) >= soulInfo.max;
        int soulNum = GameCore.GameInfo.UserInfo.item.GetDataElement<string, int>(soulKey);
        int consumeNum = nextLevelEffect.num - GameCore.GameInfo.UserInfo.soul.GetDataElement<string, int>(soulId);
        return !effectMax && nextLevelEffect != null && soulNum >= consumeNum;
    }

    public static JDsoulAttrEffect PresentInfo(this JDsoul soulInfo)
    {
        if (soulInfo == null) return null;
        JDsoulAttrEffect effect = soulInfo.EffectInfo();
        if (effect == null)
        {
            return BasicHelper.SoulUserLevel(soulInfo, soulInfo.num);
        }
        // The next level is the effect entry whose id is one higher. When the table has no such
        // id, the current effect is returned, so at the top the current and next entries are the
        // same.
        int nextLevel = effect.id + 1;
        if (StaticDatar.G.m_soulAttrEffect_dic.ContainsKey(nextLevel))
        {
            return StaticDatar.G.m_soulAttrEffect_dic[nextLevel];
        }
        return effect;
    }

    public static JDsoulAttrEffect PresentInfo(this JDsoulSet setInfo)
    {
        if (setInfo == null) return null;
        JDsoulAttrEffect effect = setInfo.EffectInfo();
        if (effect == null)
        {
            // With no active set effect, the entry looked up with 1 becomes the next target.
            return BasicHelper.SoulUserLevel(setInfo, 1);
        }
        int nextLevel = effect.id + 1;
        if (StaticDatar.G.m_soulAttrEffect_dic.ContainsKey(nextLevel))
        {
            return StaticDatar.G.m_soulAttrEffect_dic[nextLevel];
        }
        return effect;
    }

    public static JDsoulAttrEffect EffectInfo(this JDsoul soulInfo)
    {
        if (soulInfo == null) return null;
        Dictionary<string, int> soulData = GameCore.GameInfo.UserInfo.soul;
        int effectId = soulData.ContainsKey(soulInfo.id.ToString()) ? soulData[soulInfo.id.ToString()] : 0;
        return BasicHelper.SoulUserLevel(soulInfo, effectId);
    }

    /// <summary>
    /// Groups the level of every active soul by its stage. The set counts only when the stage
    /// matching its id has at least num active souls, and then it takes the lowest of their levels.
    /// For example, num 3 with levels 5, 2 and 4 gives level 2, while only two souls give level 0.
    /// int.Parse throws on a non-numeric key.
    /// </summary>
    public static JDsoulAttrEffect EffectInfo(this JDsoulSet setInfo)
    {
        if (setInfo == null) return null;
        Dictionary<string, int> soulData = GameCore.GameInfo.UserInfo.soul;
        Dictionary<int, List<int>> stageLevelDic = new Dictionary<int, List<int>>();
        foreach (var item in soulData.Keys)
        {
            int soulId = int.Parse(item);
            JDsoul soulInfo = StaticDatar.G.m_soul_dic.ContainsKey(soulId) ? StaticDatar.G.m_soul_dic[soulId] : null;
            if (soulInfo == null) continue;
            JDsoulAttrEffect effect = BasicHelper.SoulUserLevel(soulInfo, soulData[item]);
            if (effect != null)
            {
                int stage = soulInfo.stage;
                if (stageLevelDic.ContainsKey(stage))
                {
                    stageLevelDic[stage].Add(effect.lv);
                }
                else
                {
                    stageLevelDic.Add(stage, new List<int>() { effect.lv });
                }
            }
        }

        int effectLevel = 0;
        if (stageLevelDic.ContainsKey(setInfo.id) && stageLevelDic[setInfo.id].Count >= setInfo.num)
        {
            effectLevel = stageLevelDic[setInfo.id].Min();
        }
        return BasicHelper.SoulUserLevel(setInfo, effectLevel);
    }

    /// <summary>
    /// Gives the level of the entry at soulInfo.max, or the shared SoulMaxLevel when no entry
    /// resolves, and 0 for null.
    /// </summary>
    public static int MaxLevel(this JDsoul soulInfo)
    {
        if (soulInfo == null) return 0;
        JDsoulAttrEffect effectInfo = BasicHelper.SoulUserLevel(soulInfo, soulInfo.max);
        if (effectInfo != null) return effectInfo.lv;
        return BasicHelper.SoulMaxLevel;
    }
}
