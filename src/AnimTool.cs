/*
 * Ties legacy Animation components and effect objects to this object's active state. Enabling
 * plays each animation's paired clip and shows the effects; disabling returns each animation to
 * Idle, or stops it, and hides the effects.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimTool : MonoBehaviour {
    public List<Animation> anims;
    public List<string> anim_names;
    public List<GameObject> effs;

    void OnEnable()
    {
        int idx = 0;
        foreach (Animation ani in anims)
        {
            // Clip names are matched to anims by index, so anim_names needs at least as many
            // entries as anims.
            ani.Play(anim_names[idx]);
            ++idx;
        }

        foreach (var item in effs)
        {
            item.SetActive(true);
        }
    }
    void OnDisable()
    {
        foreach (Animation ani in anims)
        {
            if (ani.GetClip("Idle") != null)
            {
                ani.Play("Idle");
            }else
            {
                ani.Stop();
            }
        }

        foreach (var item in effs)
        {
            item.SetActive(false);
        }
    }
}
