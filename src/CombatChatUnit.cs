/*
 * In-fight chat popup. Awake creates a mini-mode ChatUnit under parent, and Open shows it on the
 * TEAM channel while pausing FightPage. A TweenPosition slides the popup in and out. Close plays
 * the tween in reverse and, when it finishes, Hide frees the fight page, deactivates the popup and
 * raises CombatChatNewMsg with false.
 */
using GameCore;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class CombatChatUnit : View
{
    ChatUnit chatUnit;
    public TweenPosition tween;
    public BoxCollider boxCollider;
    public GameObject chatBtn;
    FightPage fightpage;
    public Transform parent;

    void Awake()
    {
        if (boxCollider != null)
        {
            // The collider is made 10 units wider and taller than the view size.
            boxCollider.size = new Vector3(Config.ViewSize.x + 10, Config.ViewSize.y + 10, 1);
        }

        if (chatUnit == null)
        {
            chatUnit = UIHandler.Instance.CreateUnit("ChatUnit", typeof(ChatUnit), parent, 1, Components) as ChatUnit;
            // mini_model is set on the unit only after CreateUnit has returned it.
            chatUnit.mini_model = true;
        }
    }

    public ChatUnit GetChatUnit
    {
        get
        {
            return chatUnit;
        }
    }

    public void ResetOrigin()
    {
        tween.ResetToOriginer();
        Go.SetActive(false);
    }

    public void Open()
    {
        if (tween == null)
            return;

        if (fightpage == null)
        {
            fightpage = UIHandler.Instance.GetPageInfo("FightPage").view as FightPage;
        }

        chatUnit.Init(CHANNEL.TEAM);

        fightpage.Pause(true, true);
        // Close leaves Hide attached to onFinished. Clearing it here stops the opening tween from
        // hiding the popup as soon as it finishes.
        tween.onFinished.Clear();
        Go.SetActive(true);
        tween.Play(true);
    }

    void Hide()
    {
        if (fightpage == null)
        {
            fightpage = UIHandler.Instance.GetPageInfo("FightPage").view as FightPage;
        }

        fightpage.Free();
        Go.SetActive(false);
        EventManager.Instance.SendEvent<bool>("CombatChatNewMsg", false);
    }

    public void Close()
    {
        if (tween == null)
            return;
        EventDelegate.Set(tween.onFinished, Hide);
        tween.Play(false);
    }
}
