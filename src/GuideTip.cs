using UnityEngine;
using GameCore;

/// <summary>
/// A guide hint beside the button the guide points at.
/// Show places it at pos and shows it after delay seconds.
/// </summary>
public class GuideTip : MonoBehaviour
{
    [UIComponent("Label")]
    protected UILabel mLabel = null;

    protected void Awake()
    {
        UIComponentAttribute.InitComponents(gameObject, this);
    }

    public void Show(string msg, Vector3 pos, float delay)
    {
        if (mLabel == null)
        {
            UIComponentAttribute.InitComponents(gameObject, this);
        }
        mLabel.text = msg;
        transform.localPosition = pos;
        Single<TimerMgr>.Instance.Remove(TimerName);
        gameObject.SetActive(delay <= 0);
        if (delay > 0)
        {
            Single<TimerMgr>.Instance.Wait(TimerName, delay, delegate { gameObject.SetActive(true); });
        }
    }

    string TimerName
    {
        get { return GetType().Name + GetInstanceID(); }
    }

    public void Hide()
    {
        Single<TimerMgr>.Instance.Remove(TimerName);
        gameObject.SetActive(false);
    }
}
