/*
 * Plays one comic frame as a chain of steps. Initialization collects the child objects whose names
 * start with "Step" as ComicSteps. PlayAnim starts the first step at once and schedules each later
 * one on ProcessManager after the summed lengths of the steps before it. The scheduled processes
 * are kept so JumpEnd can cancel pending starts and snap every step to its last frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComicFrame : MonoBehaviour, IComicSequence
{
    /// <summary>
    /// 动画秒数总和
    /// </summary>
    public float AnimationLength;

    /// <summary>
    /// 该框内所有步骤
    /// </summary>
    public List<ComicStep> Steps = new List<ComicStep>();
    /// <summary>
    /// Pending step starts created by PlayAnim; JumpEnd removes them from ProcessManager.
    /// </summary>
    private List<Process> mProcess = new List<Process>();

    /// <summary>
    /// 初始化
    /// </summary>
    public void Initialization()
    {

        // Cleared first, so calling Initialization again does not add steps twice; steps keep
        // their child order.
        Steps.Clear();
        foreach(Transform tran in gameObject.transform)
        {
            if (tran.name.StartsWith("Step") == true)
            {
                ComicStep step = NGUITools.AddMissingComponent<ComicStep>(tran.gameObject);
                step.Initialization();
                Steps.Add(step);
            }
        }
    }

    /// <summary>
    /// 开始动画
    /// </summary>
    public void PlayAnim()
    {
        for (int i = 0; i < mProcess.Count; ++i)
        {
            Single<ProcessManager>.Instance.Remove(mProcess[i]);
        }
        mProcess.Clear();
        //trigger all anim
        float trigger_time = 0;
        for (int i = 0; i < Steps.Count; ++i)
        {
            if (i > 0)
            {
                WaitProcess _Process = new WaitProcess(trigger_time);
                // The index travels in Data instead of being captured, because a C# for loop
                // shares one variable i across iterations and the callback would see its final
                // value. Step lengths 1.5, 2 and 0.5 give start times 0, 1.5 and 3.5.
                _Process.Data = i;
                _Process.onFinished =
                    (_data) =>
                    {
                        int index = (int)_data;
                        Steps[index].PlayAnim();
                    };
                Single<ProcessManager>.Instance.Add(_Process);
                mProcess.Add(_Process);
            }
            else
            {
                Steps[i].PlayAnim();
            }
            trigger_time += Steps[i].GetAnimLength();
        }

    }

    /// <summary>
    /// 立刻播放动画至结束
    /// </summary>
    public void JumpEnd()
    {
        for (int i = 0; i < mProcess.Count; ++i)
        {
            Single<ProcessManager>.Instance.Remove(mProcess[i]);
        }
        mProcess.Clear();
        for (int i = 0; i < Steps.Count; i++)
        {
            Steps[i].JumpEnd();
        }
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        for (int i = 0; i < Steps.Count; i++)
        {
            Steps[i].Hide();
        }
    }

    /// <summary>
    /// 动画时长
    /// </summary>
    public float GetAnimLength ()
    {
        float length = 0;
        // A positive AnimationLength overrides the summed step lengths; ComicPageInfo uses this
        // value to time the next frame.
        if (AnimationLength > 0)
        {
            return AnimationLength;
        }
        for(int i = 0; i < Steps.Count; ++i)
        {
            length += Steps[i].GetAnimLength();
        }
        return length;
    }
}
