/*
 * Plays a timed interface animation: each UIAnimData is a track of frames run one after another
 * for their durations, all tracks at once. Frames that play a sound or send an event do so when
 * they are reached (m_audioName names the sound or the event); a tween frame replays the tweens on
 * the track's m_target. Play calls back once the longest track is done; Stop ends it without the
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameCore;

[Serializable]
public class UIAnimFrame
{
    public E_UIAnimType m_type = E_UIAnimType.Empty;
    public float m_duration;
    public string m_audioName = string.Empty;
}

[Serializable]
public class UIAnimData
{
    public GameObject m_target;
    public List<UIAnimFrame> m_frames = new List<UIAnimFrame>();
}

public class UIAnimController : MonoBehaviour
{
    public List<UIAnimData> m_animDatas = new List<UIAnimData>();

    int mPlayId;

    /// <summary>
    /// Length of the longest track in seconds.
    /// </summary>
    public float Length
    {
        get
        {
            float length = 0;
            foreach (UIAnimData data in m_animDatas)
            {
                float track = 0;
                foreach (UIAnimFrame frame in data.m_frames) track += frame.m_duration;
                length = Mathf.Max(length, track);
            }
            return length;
        }
    }

    public void Play(Action onFinished = null, float delay = 0f)
    {
        int id = ++mPlayId;
        foreach (UIAnimData data in m_animDatas)
        {
            CoroutineService.Start(PlayTrack(id, data, delay));
        }
        CoroutineService.Start(Finish(id, onFinished, delay + Length));
    }

    public void Stop()
    {
        mPlayId++;
    }

    IEnumerator PlayTrack(int id, UIAnimData data, float delay)
    {
        if (delay > 0) yield return new WaitForSeconds(delay);
        foreach (UIAnimFrame frame in data.m_frames)
        {
            if (id != mPlayId) yield break;
            switch (frame.m_type)
            {
                case E_UIAnimType.Tween:
                    if (data.m_target == null) break;
                    foreach (UITweener tween in data.m_target.GetComponents<UITweener>())
                    {
                        tween.ResetToBeginning();
                        tween.PlayForward();
                    }
                    break;
                case E_UIAnimType.PlaySFX:
                case E_UIAnimType.PlayVOX:
                    SoundMgr.GetSingle().play_se(frame.m_audioName);
                    break;
                case E_UIAnimType.PlayBGM:
                    SoundMgr.GetSingle().play_bgm(frame.m_audioName);
                    break;
                case E_UIAnimType.SendEvent:
                    Single<EventManager>.Instance.SendEvent(frame.m_audioName);
                    break;
            }
            if (frame.m_duration > 0) yield return new WaitForSeconds(frame.m_duration);
        }
    }

    IEnumerator Finish(int id, Action onFinished, float time)
    {
        if (time > 0) yield return new WaitForSeconds(time);
        else yield return null;
        if (id == mPlayId && onFinished != null)
        {
            onFinished();
        }
    }
}
