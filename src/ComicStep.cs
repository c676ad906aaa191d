/*
 * Drives one step's legacy Animation by hand through the AnimationState of its clip. The clip is
 * frozen at time zero with speed zero. It then runs at normal speed after a short wait, or JumpEnd
 * freezes it on its last frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComicStep : MonoBehaviour, IComicSequence
{
    public Animation StepAnimation;
    /// <summary>
    /// 动画长度(秒)，如果不大于0,则使用动画自身的动画长度
    /// </summary>
    public float AnimationLength;

    #region IComicSequence Methods

    /// <summary>
    /// 初始化
    /// </summary>
    public void Initialization()
    {
        StepAnimation = gameObject.GetComponent<Animation>();
        StepAnimation.playAutomatically = false;
        // Speed zero together with Play holds the clip on its first frame instead of running it.
        StepAnimState.time = 0;
        StepAnimState.speed = 0;
        StepAnimation.Play();
    }

    Process mWaitProcess;
    /// <summary>
    /// 开始动画
    /// </summary>
    public void PlayAnim()
    {

        gameObject.SetActive(true);
        StepAnimState.time = 0;
        StepAnimState.speed = 0;
        StepAnimation.Play();

        // The clip stays on frame zero for 0.1 seconds before running at speed 1. JumpEnd removes
        // this process so the delayed start cannot rewind a step already sent to its end.
        mWaitProcess = new WaitProcess(0.1f);
        mWaitProcess.onFinished =
            (data) =>
            {
                StepAnimState.time = 0;
                StepAnimState.speed = 1;
                StepAnimation.Play();
            };
        Single<ProcessManager>.Instance.Add(mWaitProcess);
    }

    /// <summary>
    /// 立刻播放动画至结束
    /// </summary>
    public void JumpEnd()
    {
        Single<ProcessManager>.Instance.Remove(mWaitProcess);
        // Setting the time to the clip length with speed zero shows the final pose.
        StepAnimState.time = StepAnimation.clip.length;
        StepAnimState.speed = 0;
        StepAnimation.Play();
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// State of the Animation's assigned clip, looked up by that clip's name.
    /// </summary>
    public AnimationState StepAnimState
    {
        get { return StepAnimation[StepAnimation.clip.name]; }
    }
    /// <summary>
    /// 动画时长
    /// </summary>
    public float GetAnimLength()
    {
        if (AnimationLength > 0)
        {
            return AnimationLength;
        }
        else if (StepAnimation != null)
        {
            return StepAnimation.clip.length;
        }
        return 0;
    }

    #endregion
}
