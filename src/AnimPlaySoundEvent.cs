/*
 * Plays the named sound effect through SoundMgr, doing nothing when SoundMgr is absent.
 */
using UnityEngine;

public class AnimPlaySoundEvent : MonoBehaviour
{

    public void PlaySound(string soundName)
    {
        if (SoundMgr.GetSingle() != null)
        {
            SoundMgr.GetSingle().play_se(soundName);
        }
    }

}
