/*
 * Wraps a dot made of background and foreground sprites with an optional blink sequence. PlayAnim
 * and StopAnim do nothing when no FSequence was bound under DotBling.
 */
using UnityEngine;
using Flux;

public class DotNode : MonoBehaviour
{
    [UIComponent("DotBgSprite")]
    public UISprite DotBgSprite;
  
    [UIComponent("DotSprite")]
    public UISprite DotSprite;

    [UIComponent("DotBling")]
    FSequence mBlingAnim;

    void Awake()
    {
        UIComponentAttribute.InitComponents(this.gameObject, this);
    }

    public void PlayAnim()
    {
        if(mBlingAnim != null)
        {
            mBlingAnim.Play();
        }
    }

    public void StopAnim()
    {
        if (mBlingAnim != null)
        {
            mBlingAnim.Stop();
        }
    }

}
