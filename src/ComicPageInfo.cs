/*
 * Plays a comic page as a chain of frames, the same way ComicFrame chains its steps. Child objects
 * whose names start with "Frame" become ComicFrames. The first frame starts at once, and each
 * later frame is scheduled on ProcessManager after the combined lengths of the frames before it.
 * JumpEnd cancels pending frame starts and snaps every frame to its end.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComicPageInfo : MonoBehaviour, IComicSequence
{
    /// <summary>
    /// Polled in Update: setting it true runs PlayAnim on the next Update, and the flag is then
    /// reset to false.
    /// </summary>
    public bool PlayNow;
    /// <summary>
    /// 该图集所有框
    /// </summary>
    public List<ComicFrame> Frames = new List<ComicFrame>();
    private List<Process> mProcess = new List<Process>();


    /// <summary>
    /// 初始化
    /// </summary>
    public void Initialization()
    {
        Frames.Clear();

        foreach (Transform tran in gameObject.transform)
        {
            if (tran.name.StartsWith("Frame") == true)
            {
                ComicFrame frame = NGUITools.AddMissingComponent<ComicFrame>(tran.gameObject);
                frame.Initialization();
                Frames.Add(frame);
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
        gameObject.SetActive(true);
        for (var i = 0; i < Frames.Count; ++i)
        {
            // Re-initializing rescans each frame's steps and freezes them at time zero; hiding
            // them keeps each frame's steps invisible until its turn.
            Frames[i].Initialization();
            Frames[i].Hide();
        }

        float trigger_time = 0;
        for (int i = 0; i < Frames.Count; ++i)
        {
            if (i > 0)
            {
                WaitProcess _Process = new WaitProcess(trigger_time);
                // The index is passed through Data for the same closure reason as in ComicFrame.
                // With frame lengths 3 and 4, frame 1 starts at 3 and frame 2 at 7.
                _Process.Data = i;
                _Process.onFinished =
                    (_data) =>
                    {
                        int index = (int)_data;
                        Frames[index].PlayAnim();
                    };
                Single<ProcessManager>.Instance.Add(_Process);
                mProcess.Add(_Process);
            }
            else
            {
                Frames[i].PlayAnim();
            }
            trigger_time += Frames[i].GetAnimLength();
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
        for (int i = 0; i < Frames.Count; i++)
        {
            Frames[i].JumpEnd();
        }
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        for (int i = 0; i < Frames.Count; i++)
        {
            Frames[i].Hide();
        }
    }

    /// <summary>
    /// 动画时长
    /// </summary>
    public float GetAnimLength()
    {
        float length = 0;
        // Unlike ComicFrame there is no override: the total is the sum of the frame lengths, each
        // of which may use its own AnimationLength.
        for (int i = 0; i < Frames.Count; ++i)
        {
            length += Frames[i].GetAnimLength();
        }
        return length;
    }

    void Update()
    {
        if (PlayNow)
        {
            PlayAnim();
            PlayNow = false;
        }
    }
}
