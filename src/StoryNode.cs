/*
 * Shows one line of a story list; SetInfo takes text of the form "line&sound", and Play fades the
 * line in while playing its sound.
 */
using UnityEngine;

public class StoryNode:Node
{
    private string sound = string.Empty;
    public UILabel tip;
    public TweenAlpha tween;

    public override void SetInfo(object info)
    {
        string str = info as string;
        string[] parts = str.Split('&');
        sound = parts.Length > 1 ? parts[1] : string.Empty;
        str = parts[0];
        
        tip.text = str;
        // Nodes before the view's selected index show fully; the rest reset their tween and stay
        // hidden until Play.
        if(NodeIndex < viewHelper.SelectIndex)
        {
            tip.alpha = 1f;
        }
        else
        {
            tween.ResetToOriginer();
            tip.alpha = 0f;
        }
        
    }
    
    public void Show()
    {
        tween.enabled = false;
        tip.alpha = 1f; 
    }
    
    public void Play()
    {
        tween.ResetToOriginer();
        tip.alpha = 0f; 
        tween.Play(true);

        if (!string.IsNullOrEmpty(sound))
        {
            SoundMgr.GetSingle().play_long_se(sound);
        }
    }

}
