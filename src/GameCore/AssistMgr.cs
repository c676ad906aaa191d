/*
 * Shows an on-screen debug label with the average frames per second, screen size and system
 * memory, colored by frame rate.
 */
using UnityEngine;

/// <summary>
/// /显示在屏幕上的Debug工具，包括fps，memory
/// </summary>
namespace GameCore
{
    public class AssistMgr : MonoSingle<AssistMgr>
    {
        private const float mcKaMaxTime = 3;
        private const int mcFpsLit = 28;
        private const int mcLowFps = 15;

        private float mAccum = 0;
        private int mFrames = 0;

        //两个参数可调整系统计算FPS的频率：
        private float mUpdateInterval = 0.5f;
        /// <summary>
        /// Counts down each frame; when it reaches zero the averaged FPS is published and the
        /// counters restart from mUpdateInterval.
        /// </summary>
        private float mTimeleft = 0.5f;

        private string mFpsStr;
        Color c;
        float mKaTime;

        public bool gui_show = true;
        public AssistMgr()
        {
        }

        public void Update()
        {
            mTimeleft -= Time.deltaTime;
            // Sums per-frame rates scaled by timeScale: 30 frames of 1/60 s at timeScale 1 add
            // 1800, and 1800 / 30 gives 60 FPS.
            mAccum += Time.timeScale / Time.deltaTime;
            ++mFrames;
            if (mTimeleft <= 0.0)
            {
                float v = mAccum / mFrames;
                mFpsStr = string.Format("FPS:{0:F2}", v);

                //重置统计数据
                mTimeleft = mUpdateInterval;
                mAccum = 0.0f;
                mFrames = 0;

                //卡顿计时
                if (v < mcLowFps)
                    mKaTime += Time.deltaTime;
                else
                {
                    // mKaTime falls by one frame's delta per interval at or above mcLowFps and is
                    // floored at zero.
                    mKaTime -= Time.deltaTime;
                    if (mKaTime < 0)
                        mKaTime = 0;
                }

                //满帧info色，否则，warning
                if (v < mcFpsLit)
                    c = Color.red;
                else
                    c = Color.green;
            }
        }

        public void OnGUI()
        {
            if (gui_show)
            {
                GUI.contentColor = c;
                // The label sits in the bottom 20 pixels of the screen.
                string str = mFpsStr + " W:" + Screen.width + "  H:" + Screen.height + " MemSize:" + SystemInfo.systemMemorySize;

                //简易写法
                GUI.Label(new Rect(0, Screen.height - 20, 800, 20), str + " plumtree");
            }
        }
    }
}
