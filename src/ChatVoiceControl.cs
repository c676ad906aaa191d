/*
 * Shows a voice level as a sprite's fill amount; RefreshView resets it to empty.
 */
using GameCore;
using UnityEngine;

public class ChatVoiceControl : View
{
    public UISprite voice_scale;

    public override void RefreshView()
    {
        voice_scale.fillAmount = 0;
    }

    public void RefreshVoice(float scale)
    {
        voice_scale.fillAmount = scale;
    }
}
