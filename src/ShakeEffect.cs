/*
 * Jitters a transform around its position from Awake for Period seconds after Play, choosing a new
 * point every 1/Frequency seconds and gliding toward it at constant speed. Outside that window,
 * including after Stop, Update keeps the transform at its origin. Setting PlayNow starts the shake
 * from Update.
 */
using UnityEngine;

public class ShakeEffect : MonoBehaviour 
{
    public UnityEngine.Transform CurTransform;
    private Transform mCachedTrans;
    
    private Vector3 mOriginPos = Vector3.zero;
    private void Awake()
    {
        if (CurTransform == null)
        {
            mCachedTrans = this.transform;
        }
        else
        {
            mCachedTrans = CurTransform;
        }
        mOriginPos = mCachedTrans.localPosition;
    }

    private float mLastUpdateTime = 0f;
    private float mInterval = 1f / 3f;
    private float mStartTime = float.MaxValue;
    private Vector3 mNextPoint = Vector3.zero;
    private int mLastPointIndex = -1;
    private Vector3 mSpeed;
    
    public float Range = 0.1f;
    public float Frequency = 3f;
    public float Period = 5f;
    
    
    // Update is called once per frame
    void Update ()
	{
        if (Time.time >= mStartTime && Time.time - mStartTime < Period)
        {
            mInterval = 1f / Frequency;
            // With Frequency 3 and Period 5 the window holds 15 slots of a third of a second; each
            // new slot index picks a new target.
            int curPointIndex = Mathf.FloorToInt((Time.time - mStartTime) / mInterval);
            if (curPointIndex != mLastPointIndex)
            {
                // Rotating the current offset by 90 to 269 degrees about Z, at Range from the
                // origin, sends the next point roughly to the other side.
                int angle = UnityEngine.Random.Range(90, 270);
                Vector3 nextDirection = (mCachedTrans.localPosition != mOriginPos) ?
                     (mCachedTrans.localPosition - mOriginPos).normalized * Range : Vector3.right * Range;
                Vector3 oPoint2 = Quaternion.AngleAxis(angle, Vector3.forward) * nextDirection;

                mNextPoint = mOriginPos + oPoint2;
                mLastPointIndex = curPointIndex;

                // This speed reaches the point in one interval; the transform does not move on the
                // frame a slot begins.
                mSpeed = (mNextPoint - mCachedTrans.localPosition) / mInterval;
            }
            else
            {
                mCachedTrans.localPosition = mCachedTrans.localPosition + mSpeed * (Time.time - mLastUpdateTime);
            }
            mLastUpdateTime = Time.time;
        }
        else
        {
            mCachedTrans.localPosition = mOriginPos;
        }
        if (PlayNow)
        {
            Play();
            PlayNow = false;
        }
	}
    public bool PlayNow;
    public void Play()
    {
        mStartTime = Time.time;
        mLastUpdateTime = mStartTime;
        mNextPoint = mCachedTrans.localPosition;
        mLastPointIndex = -1;
    }

    public void Stop()
    {
        mStartTime = float.MaxValue;
    }
}
