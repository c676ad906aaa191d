/*
 * Shows a chat bubble that fades in while sliding up to its anchor, can follow a world-space
 * target, and hides itself after a set time. Show starts the animation by setting t to 0, and
 * LateUpdate moves it forward each frame. NPCInfo.chating stays true from Show until the object is
 * disabled.
 */
using UnityEngine;
using System;
using NetworkFrame;
using GameCore;

public class NPCDialog : Node
{
    public UILabel tip;
    bool show = false;

    public UIWidget widget;
    private float t = -1;
    private float mDuration;
    private Vector3 offset;
    private Vector3 tPos;
    private Transform target = null;
    private float mHeight;
    public UISprite Bg;

    /// <summary>
    /// A shared counter, so that each new dialog draws above earlier ones. For example, the first
    /// Awake moves it from 50 to 52, giving Bg depth 121 and tip depth 122.
    /// </summary>
    public static int depth = 50;
    void Awake()
    {
        Go.SetActive(false);
        Bg.depth = ++depth + 70;
        tip.depth = ++depth + 70;
    }
    Camera m_camera;
    public void Show(string msg, Camera _camera = null,Transform tar = null, float height = 2, float duration = 3)
    {
        m_camera = _camera;
        Go.SetActive(true);
        NPCInfo.chating = true;
        this.tip.text = msg;
        t = 0;
        mDuration = duration;
        offset = Vector3.down * 10f;
        widget.alpha = 0;
        tPos = transform.localPosition;
        target = tar;
        mHeight = height;
        Bg.height = (int)tip.localSize.y + 30;
    }

    void OnDisable()
    {
        NPCInfo.chating = false;
    }

    /// <summary>
    /// t &lt; 0 means the dialog is idle. During fade-in, t rises at twice the frame time, so the
    /// fade and the 10-unit slide take 0.5 s. After that, t rises at the frame time until
    /// mDuration. With the default of 3, the bubble stays about 2 more seconds and is then hidden.
    /// </summary>
    void LateUpdate()
    {
        if (t < 0)
        {
            return;
        }
        if (t>=1.0f)
        {
            t += Time.deltaTime;
            if (target != null)
            {
                Trans.localPosition = Single<Utility>.Instance.WordToViewPoint(target.position + Vector3.up * mHeight, m_camera);
            }
            if (t>=mDuration)
            {
                widget.alpha = 0;
                t = -1;
                Go.SetActive(false);
            }
        }
        else
        {
            t += 2.0f * Time.deltaTime;
            widget.alpha = Mathf.Lerp(0, 1, t);
            if (target != null)
            {
                // During fade-in the anchor is recomputed from the target every frame, so the
                // slide ends on the target's current screen position.
                tPos = Single<Utility>.Instance.WordToViewPoint(target.position + Vector3.up * mHeight, m_camera);
            }
            Trans.localPosition = Vector3.Lerp(tPos + offset, tPos, t);
        }
    }
}
