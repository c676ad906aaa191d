/*
 * Edits the clips of a legacy Animation by their position in enumeration order.
 */
using UnityEngine;

public class NgAnimation 
{
    /// <summary>
    /// Removes the clip at tarIndex and holds the later clips. It then adds srcClip and re-adds the
    /// held clips after it.
    /// </summary>
    public static AnimationClip SetAnimation(Animation tarAnimation, int tarIndex, AnimationClip srcClip)
    {
        int i = 0;
        AnimationClip tarClip = null;
        AnimationClip[] resetClip = new AnimationClip[tarAnimation.GetClipCount() - tarIndex - 1];

        foreach (AnimationState state in tarAnimation)
        {
            if (tarIndex == i)
                tarClip = state.clip;
            
            if (tarIndex < i)
            {
                resetClip[i - tarIndex - 1] = state.clip;
            }
            i++;
        }

        tarAnimation.RemoveClip(tarClip);
        for (i = 0; i < resetClip.Length; i++)
            tarAnimation.RemoveClip(resetClip[i]);

        tarAnimation.AddClip(srcClip , srcClip.name);

        for (i = 0; i < resetClip.Length; i++)
        {
            tarAnimation.AddClip(resetClip[i], resetClip[i].name);
        }

        return srcClip;
    }

    /// <summary>
    /// Returns null when nIndex is negative or not below the clip count.
    /// </summary>
    public static AnimationState GetAnimationByIndex(Animation anim, int nIndex)
    {
        int nowCount = 0;
        foreach (AnimationState state in anim)
        {
            if (nowCount == nIndex)
            {
                return state;
            }
            nowCount++;
        }

        return null;
    }
}
