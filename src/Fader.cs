/*
 * Shows the "Fader" control through UIHandler and runs its alpha tween once the control is
 * available. FadeInOut plays the tween forward and then back. FadeOut starts from the tween's end
 * state and plays back. In both paths the reverse play is scheduled through TimerMgr with a delay
 * of 1.
 */
using UnityEngine;
using GameCore;
public class Fader : View
{
    public TweenAlpha tweenAlpha;
    public UISprite mask;

	private void InOut ()
    {
        tweenAlpha.ResetToOriginer();
        tweenAlpha.PlayForward();
        mask.alpha = 0;
        Single<TimerMgr>.Instance.Wait(1, delegate ()
        {
            tweenAlpha.PlayReverse();
        }
            );
    }

    private void Out()
    {
        mask.alpha = 1;
        tweenAlpha.ResetToEnd();
        Single<TimerMgr>.Instance.Wait(1, delegate ()
        {
            tweenAlpha.PlayReverse();
        }
            );
    }

    public static void FadeInOut()
    {
        Single<UIHandler>.Instance.ShowControl("Fader", delegate (GameObject go){
            // The callback can receive a null object; in that case nothing is played.
            if (go != null)
            {
                go.GetComponent<Fader>().InOut();
            }
           }
        );
    }

    public static void FadeOut()
    {
        Single<UIHandler>.Instance.ShowControl("Fader", delegate (GameObject go){
            if (go != null)
            {
                go.GetComponent<Fader>().Out();
            }
        }
        );
    }
}
