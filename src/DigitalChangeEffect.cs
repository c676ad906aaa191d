/*
 * Animates an integer shown on a UILabel from one value to another, snapping to the target and
 * invoking a callback once close enough. Either Begin overload reuses or adds the component on the
 * label's object, loads the range and spring strength, and resets the current value. Update then
 * steps the value toward To each frame with NGUIMath.SpringLerp and writes its floor to the label.
 * A strength of zero or less, or equal start and end values, finishes at once inside Begin and
 * disables the component.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class DigitalChangeEffect : MonoBehaviour
{
	public int From;
	public int To;
    public UILabel DigitalLabel;
    public float Strength;
	protected float mCurValue;
	public float CurValue
	{
		get { return mCurValue; }
		set
		{
			// Clamping between the smaller and larger end covers counting down as well as up,
			// since From may be larger than To.
			mCurValue = Mathf.Clamp(value, Mathf.Min(From, To), Mathf.Max(From, To));
		}
	}
    public System.Action Callback;

    float mThreshold = 1f;
	float mStrength = 20f;

	void Update()
	{
		if (mCurValue != To)
		{
			CurValue = NGUIMath.SpringLerp(mCurValue, To, mStrength, Time.deltaTime);
			// Within one unit of the target the value snaps to To, so the count does not crawl
			// through the spring's slow tail; the next frame sees mCurValue equal to To and skips
			// all work.
			if (mThreshold >= Mathf.Abs(mCurValue - To))
			{
				mCurValue = To;
                if(Callback != null) Callback();
			}
            if(DigitalLabel != null)
                DigitalLabel.text = Mathf.FloorToInt(CurValue).ToString();
		}
	}

    /// <summary>
    /// 添加并初始化组件DigitalChangeEffect.
    /// </summary>
    /// <param name="label">效果作用的UILabel.</param>
    /// <param name="from">数值初始值.</param>
    /// <param name="to">数值最终值.</param>
    /// <param name="strength">传小于等于0的值表示立即结束并回调</param>
	public static DigitalChangeEffect Begin(UILabel label, int from, int to, float strength, System.Action callback)
	{
		DigitalChangeEffect t = label.gameObject.GetComponent<DigitalChangeEffect>();

		if (t == null) t = label.gameObject.AddComponent<DigitalChangeEffect>();
		t.enabled = true;
        t.DigitalLabel = label;
        t.From = from;
        t.To = to;
        t.Strength = strength;
        t.mStrength = strength;
        t.CurValue = from;
        t.Callback = callback;
        if (strength <= 0f || from == to)
        {
            t.mCurValue = to;
            label.text = to.ToString();
            if (t.Callback != null) t.Callback();
            t.enabled = false;
        }

		return t;
	}
    /// <summary>
    /// 添加并初始化组件DigitalChangeEffect.
    /// </summary>
    /// <param name="label">效果作用的UILabel.</param>
    /// <param name="to">数值最终值.</param>
    /// <param name="strength">传小于等于0的值表示立即结束并回调</param>
    public static DigitalChangeEffect Begin(UILabel label, int to, float strength,System.Action callback = null)
    {
        DigitalChangeEffect t = label.gameObject.GetComponent<DigitalChangeEffect>();

        if (t == null) t = label.gameObject.AddComponent<DigitalChangeEffect>();
        t.enabled = true;
        t.DigitalLabel = label;
        int from = 0;
        try
        {
            // A label whose text is not an integer starts the count from 0.
            from = System.Convert.ToInt32(label.text);
        }
        catch
        {
            from = 0;
        }
        t.From = from;
        t.To = to;
        t.Strength = strength;
        t.mStrength = strength;
        t.CurValue = from;
        t.Callback = callback;
        if (strength <= 0f || from == to)
        {
            t.mCurValue = to;
            label.text = to.ToString();
            if (t.Callback != null) t.Callback();
            t.enabled = false;
        }
        return t;
    }
}
