/*
 * Provides a global waiting indicator made of a spinner object and a collider sized to cover the
 * screen, which blocks input while it is active. Show and Hide drive it directly, and so does the
 * SWITCH_WAITER bool event. That event's handler turns the blocker on at once but delays the
 * spinner by 0.5 through a named timer. The lazy Instance getter asks UIHandler to create the
 * control and caches the component from the callback.
 */
using UnityEngine;
using GameCore;
public class Flower : View
{
    public GameObject waitter;
    public UISprite masker;
    public BoxCollider lock_collider;
    private GameObject m_lock_go;
    public UIPanel panel;
    private static Flower instance = null;
    public void SetAlpha(bool show)
    {
    }
    public static Flower Instance
    {
        get
        {
            if (instance == null)
            {
                // instance is set only inside this callback, so the getter returns whatever the
                // callback has assigned by the time ShowControl returns.
                Single<UIHandler>.Instance.ShowControl("Flower", 2000, new GameObjectCallBack((GameObject go) =>
                {
                    instance = go.GetComponent<Flower>();
                }));
            }
            return instance;
        }
    }

    public override bool isGlobal { get { return true; } }

    void Awake()
    {
        Single<EventManager>.Instance.AddListener<bool>(EVENTTYPE.SWITCH_WAITER.ToString(), PlayFlowerAnim);
        // The collider and mask are made 2 larger than Config.ViewSize on each axis, so together
        // they cover the whole view.
        lock_collider.size = new Vector3(Config.ViewSize.x+2, Config.ViewSize.y+2, 0);
        masker.width = (int)(Config.ViewSize.x+2);
        masker.height = (int)(Config.ViewSize.y+2);
        m_lock_go = lock_collider.gameObject;
        waitter.SetActive(false);
        m_lock_go.SetActive(false);
        SetAlpha(false);
    }

    private void OnDestroy()
    {
        Single<EventManager>.Instance.RemoveListener<bool>(EVENTTYPE.SWITCH_WAITER.ToString(), PlayFlowerAnim);        
    }

    public void Show()
    {
        waitter.SetActive(true);
        m_lock_go.SetActive(true);
    }

    public void Hide()
    {
        waitter.SetActive(false);
        m_lock_go.SetActive(false);
    }

    void PlayFlowerAnim(bool Play)
    {
        if (Play)
        {
            // A pending "FlowerDelayTime" timer means a show request is already waiting, so
            // returning here keeps that timer instead of starting a second one.
            if (Single<TimerMgr>.Instance.Has("FlowerDelayTime"))
            {
                return;
            }
            Single<TimerMgr>.Instance.Wait("FlowerDelayTime", 0.5f, delegate()
            {
                 waitter.SetActive(Play);
            });
        }
        else
        {
            //关闭转圈，如果有正在计时的转圈转转消掉
            Single<TimerMgr>.Instance.Remove("FlowerDelayTime");
            waitter.SetActive(false);
        }
        m_lock_go.SetActive(Play);
    }
}
