/*
 * Runs one tutorial step at a time. SetInfo looks up a step record by id and branches on its
 * operation ("click", "press", "chat", "focus", "drag"). It clones the target UI object under root
 * and places the highlight, arrow, guide girl and tip around it. On FightPage it also pauses the
 * fight engine and queues the step's dialog lines. Player input returns through OnBtnClick,
 * OnBtnPressed, ClickBlank, OnFocus and Update. These mostly call Release to remove the clone and
 * free the pause, then hand control to GuideCenter. Every callback reads subStep, which only
 * SetInfo assigns, so SetInfo must run before any of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameCore;
using System;

public class GuideControl : View
{
    /// <summary>
    /// Spacing of the guide girl's six anchor offsets below: x is the horizontal distance and y the
    /// vertical one. z is the depth given to every offset, including one read from the step's
    /// point.
    /// </summary>
    const int x = 200;
    const int y = 100;
    const int z = -500;

    /// <summary>
    /// Filled lazily by the Instance property.
    /// </summary>
    private static GuideControl mInstance;
    public UISprite mask;
    public BoxCollider boxCollider;
    /// <summary>
    /// Counts taps on the blank area during a "click" step; SetInfo resets it. Tap 1 triggers
    /// Focus, 10 shows the skip button and 20 asks whether to skip the whole guide.
    /// </summary>
    private int clickCount = 0;
    /// <summary>
    /// Dialog lines of the current step, split on '&amp;'; ShowMsg removes and shows one per call.
    /// </summary>
    private Queue<string> msgQueue = new Queue<string>();

    public TweenAlpha tweenAlpha;
    public Transform root;

    public Transform guideGirl;
    public GuideMsgDialog dialog;

	public GuideTip topTip;
	public GuideTip leftTip;
	public GuideTip rightTip;
	public GameObject tipRoot;

    /// <summary>
    /// Vertical threshold on the target's world y that SetGuideGirl uses to decide whether the girl
    /// goes above or below it.
    /// </summary>
    private float height = 0.2f;

    /// <summary>
    /// Offsets named by corner and side (bottom-left, left, top-left, bottom-right, right,
    /// top-right), built from the x/y/z constants, e.g. bl is (-200, -100, -500).
    /// </summary>
    Vector3 bl = new Vector3(-x, -y, z);
    Vector3 l = new Vector3(-x, 0, z);
    Vector3 tl = new Vector3(-x, y, z);
    Vector3 br = new Vector3(x, -y, z);
    Vector3 r = new Vector3(x, 0, z);
    Vector3 tr = new Vector3(x, y, z);
    bool left = true;


    /// <summary>
    /// Click handlers copied from the original target in SetInfo; they run when the clone is
    /// clicked or pressed, or at once for an "auto" step.
    /// </summary>
    List<EventDelegate> events = new List<EventDelegate>();

    public Transform arrow;
    private GameObject arrowGo;
    private UIModel uiModel;
    private JDguideStep subStep;
    /// <summary>
    /// The clone of the current target under root. It is destroyed both in Release and at the start
    /// of SetInfo, so at most one clone exists at a time.
    /// </summary>
    private GameObject TempBtn;
    private GameObject rootObj;
    public Transform circleLight;
    public GameObject skipBtn;
    private int mIndex = 0;
    private GameObject Go;
    public UISprite storyMask;
    public Transform focusEff;
    public GameObject girl;
    /// <summary>
    /// Cached in Awake; set to loop whenever the focus effect is shown.
    /// </summary>
    private ParticleSystem[] particles;
    public GameObject focusHand;

    void Awake()
    {
        // Makes the full-screen blocker 10 units larger than the view size, so while enabled it
        // catches every tap outside the clone and routes it to ClickBlank.
        boxCollider.size = new Vector3(Config.ViewSize.x + 10, Config.ViewSize.y + 10, 1);
        arrowGo = arrow.gameObject;
        uiModel = guideGirl.GetComponent<UIModel>();
        rootObj = root.gameObject;
        Go = gameObject;
        focusEff.gameObject.SetActive(false);
        particles = focusEff.GetComponentsInChildren<ParticleSystem>();
    }
    public static GuideControl Instance
    {
        get
        {
            // On first access it shows the "GuideControl" view through UIHandler and then reads
            // its view back, so asking for the instance also opens the guide UI.
            if (mInstance == null)
            {
                UIHandler.Instance.ShowControl("GuideControl");
                mInstance = UIHandler.Instance.GetControlInfo("GuideControl").view as GuideControl;
            }
            return mInstance;
        }

    }

    /// <summary>
    /// 点击引导UI回调
    /// </summary>
    public void OnBtnClick()
    {
        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>OnBtnClick start");

        // Wired to the clone's button by SetInfo; has no effect unless the current step is a
        // "click" step.
        if (subStep.operation != "click")
        {
            return;
        }

        if (God.GetSingle() != null && God.GetSingle().GetEngine() != null)
        {
            God.GetSingle().Free("GuideControl");
        }

        // The arg2 value decides the order. "ignore" advances without ever running the target's
        // own handlers. "next" advances first and runs the handlers afterwards. Any other value
        // runs the handlers before NextStep, so their effects exist when the next step is set up.
        if (subStep.arg2 == "ignore")
        {
            Blocker.Instance.BlockGuide(false);
            Release();
            GuideCenter.Instance.NextStep();
        }
        else if (subStep.arg2 == "next")
        {
            Blocker.Instance.BlockGuide(false);
            Release();

            GuideCenter.Instance.NextStep();
            EventDelegate.Execute(this.events);
            
        }
        else
        {
            EventDelegate.Execute(this.events);
            Blocker.Instance.BlockGuide(false);
            this.Release();
            GuideCenter.Instance.NextStep();
        }

        Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>OnBtnClick end");
    }

    private void OnDisable()
    {
        // Disabling the view tears down the clone and any pause, so they do not outlive the guide
        // UI.
        this.Release();
    }

    /// <summary>
    /// Undoes what SetInfo set up: it hides the arrow and root, destroys the clone, clears the
    /// current pool node, hides the focus effect and frees the engine pause. Each object is checked
    /// before use and TempBtn is nulled, so repeated calls do nothing extra.
    /// </summary>
    public void Release()
    {
        if(arrowGo != null)
        {
            arrowGo.SetActive(false);
        }
        if(rootObj != null)
        {
            rootObj.SetActive(false);
        }
        if (TempBtn != null)
        {
            TempBtn.SetActive(false);
            GameObject.Destroy(TempBtn);
            TempBtn = null;
        }

        // SetInfo points s_current at the original list node; clearing it here ends that link.
        UIPoolListNode.s_current = null;

        focusEff.gameObject.SetActive(false);

        if (God.GetSingle() != null && God.GetSingle().GetEngine() != null)
        {
            God.GetSingle().Free("GuideControl");
        }
    }

    public void Hide()
    {
        Debug.Log("Hide guide control");
        Go.SetActive(false);
    }

    public void SetInfo(int sub_step_id)
    {
        Go.SetActive(true);

		// Drops any clone left over from the previous step before a new one is built.
		if (TempBtn != null)
		{
			TempBtn.SetActive(false);
			GameObject.Destroy(TempBtn);
			TempBtn = null;
		}
			
			

        Debug.Log("sub_step_id" + sub_step_id);
        subStep = StaticDatar.GetSingle().m_guideStep_dic.GetElement(sub_step_id);

        // Each step starts with a transparent mask, a reset tween and fresh counters.
        mask.alpha = 0;
        tweenAlpha.ResetToOriginer();
        mIndex = 0;
        clickCount = 0;

        // The step's offset string is parsed into a vector. The root is shifted by it and the
        // clone is instantiated with -offset, the opposite shift.
        Vector3 offset = Vector3.zero;
        if (!string.IsNullOrEmpty(subStep.offset))
        {
            offset = Utility.GetVector(subStep.offset);
        }

        if (subStep.operation == "click" || subStep.operation == "press")
        {
            // With "unblock" in arg2, the full-screen collider is off so the player can touch the
            // rest of the screen. Otherwise it blocks taps, and on FightPage the engine is paused
            // until Release or OnBtnClick frees it.
            if (subStep.arg2.Contains("unblock"))
            {
                boxCollider.enabled = false;
            }
            else
            {
                boxCollider.enabled = true;
                if (God.GetSingle() != null 
                    && God.GetSingle().GetEngine() != null
                    && UIHandler.Instance.CurrentPageName.Equals("FightPage"))
                {
                    God.GetSingle().Pause("GuideControl", true, true, false);
                }
            }
            storyMask.enabled = false;

            // arg0 is the path to the target. If it is not found, the guide is hidden and skipped;
            // in develop mode a confirm dialog appears first, and its callback calls JumpGuide.
            Transform trans = Utility.FindByPath(subStep.arg0);
            if (trans == null)
            {
                UIHandler.Instance.HideControl("GuideControl");
                if (Config.ModeDevelop == DevelopMode.DM_Develop)
                {
                    UIHandler.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, "Guide step:" + subStep.id + "->operation:" + subStep.operation + " is failed,do you jump next?", s => {

                        GuideCenter.Instance.JumpGuide();

                    }, string.Empty);
                }
                else
                {
                    GuideCenter.Instance.JumpGuide();
                }
                return;
            }
            Transform tran = trans;
            // A non-empty arg1 names another object to place at and clone, while the scale below
            // is still measured from the arg0 target.
            if (!string.IsNullOrEmpty(subStep.arg1))
            {
                tran = Utility.FindByPath(subStep.arg1);
            }
            root.position = new Vector3(tran.position.x, tran.position.y, Trans.position.z);
            root.localPosition += offset;

            TempBtn = UIHandler.Instance.Instantiate(tran.gameObject, root, -offset);
            // Sets the clone's local scale to the ratio of world scales so it matches the
            // original's size. For example, a target with world scale 0.5 and a clone at local
            // scale 1 with world scale 2 gives a local scale of 0.25.
            TempBtn.transform.localScale = Vector3.one * (trans.lossyScale.x / TempBtn.transform.lossyScale.x);
            // Cleared so handlers from an earlier step are not replayed.
            events.Clear();

            Transform t = null;
            // Looks for something clickable on the clone in order: a pooled list node, then a
            // UIButton, then a UIEventTrigger. The matching component on the original supplies the
            // handlers for events. t keeps the clone's clickable transform for the "press" case.
            UIPoolListNode node = TempBtn.GetComponentInChildren<UIPoolListNode>(true);
            if (node != null)
            {
                UIPoolListNode.s_current = trans.GetComponentInChildren<UIPoolListNode>(true);
                events.AddRange(trans.GetComponentInChildren<UIPoolListNode>(true).m_onClick);
                // the copy runs the node's handlers through OnBtnClick, not its own copies of them
                node.m_onClick.Clear();
                UIButton btn = node.gameObject.GetComponent<UIButton>();
                if (btn == null)
                {
                    btn = node.gameObject.AddComponent<UIButton>();
                }
                t = node.transform;
                // EventDelegate.Set replaces the whole onClick list, so the clone calls only
                // OnBtnClick.
                EventDelegate.Set(btn.onClick, OnBtnClick);

            }
            else
            {
                UIButton btn = TempBtn.GetComponentInChildren<UIButton>(true);
                if (btn != null)
                {
                    t = btn.transform;
                    events.AddRange(trans.GetComponentInChildren<UIButton>(true).onClick);
                    EventDelegate.Set(btn.onClick, OnBtnClick);
                }
                else
                {
                    UIEventTrigger et = TempBtn.GetComponentInChildren<UIEventTrigger>(true);
                    if (et != null)
                    {
                        t = et.transform;
                        events.AddRange(trans.GetComponentInChildren<UIEventTrigger>(true).onClick);
                        EventDelegate.Set(et.onClick, OnBtnClick);
                    }
                }
            }

            // An "auto" step needs no input: it runs the target's handlers immediately, cleans up
            // and advances within this call.
            if (subStep.arg2 == "auto")
            {
                EventDelegate.Execute(this.events);
                UIPoolListNode.s_current = null;

                Release();
                Blocker.Instance.BlockGuide(false);
                GuideCenter.Instance.NextStep();
            }
            else
            {
                SetGuideGirl(root.position);
                rootObj.SetActive(true);
                arrowGo.SetActive(true);
                // The step scale is a percentage, e.g. 150 gives the highlight ring a scale of
                // 1.5; zero or below keeps 1.
                if (subStep.scale > 0)
                {
                    circleLight.localScale = Vector3.one * (subStep.scale / 100f);
                }
                else
                {
                    circleLight.localScale = Vector3.one;
                }
            }

            // For "press" steps, the clone's clickable also reports presses to OnBtnPressed,
            // adding a UIEventTrigger if none exists.
            if (subStep.operation == "press" && t != null)
            {
                UIEventTrigger btn = t.gameObject.GetComponent<UIEventTrigger>();
                if (btn == null)
                {
                    btn = t.gameObject.AddComponent<UIEventTrigger>();
                }
                EventDelegate.Set(btn.onPress, OnBtnPressed);
            }
        }
		else if (subStep.operation == "chat")
		{
            if (God.GetSingle() != null
                && God.GetSingle().GetEngine() != null
                && UIHandler.Instance.CurrentPageName.Equals("FightPage"))
            {
                God.GetSingle().Pause("GuideControl", true, true, false);
            }

            // In chat mode the collider stays on so taps reach ClickBlank, which pages through the
            // dialog.
            boxCollider.enabled = true;
            storyMask.enabled = true;
            //如果有path则显示path对应控件信息
            if (string.IsNullOrEmpty(subStep.arg0))
            {
                // With no arg0, or when its path is not found, the girl and tip are laid out
                // around the screen centre.
                root.position = new Vector3(0, 0, Trans.position.z);
            }
            else
            {
                Transform tran = Utility.FindByPath(subStep.arg0);
                root.position = tran != null ? new Vector3(tran.position.x, tran.position.y, Trans.position.z) : new Vector3(0, 0, Trans.position.z);
            }

            // For SWITCH_TARGET, the focus effect is placed half a unit above a GOBLIN sprite and
            // root moves with it; with several goblins the last one in the list wins. Tapping the
            // effect calls OnFocus, and ClickBlank leaves this step alone.
            if (!string.IsNullOrEmpty(subStep.arg1) && subStep.arg1.Equals("SWITCH_TARGET"))
            {
                foreach (ClientSprite sp in God.GetSingle().GetEngine().Clienter.GetSpriteList())
                {
                    
                    if (sp.GetRawInfo().tag == SpriteTag.GOBLIN)
                    {
                        Vector3 pos = Utility.Instance.WordToViewPoint(sp.GetPos() + Vector3.up * 0.5f, null);
                        focusEff.localPosition = pos;
                        root.position = focusEff.position;
                        focusEff.gameObject.SetActive(true);
                        focusHand.SetActive(true);
                        focusEff.GetComponent<BoxCollider>().enabled = true;
                        for(int i = 0; i < particles.Length;++i)
                        {
                            particles[i].loop = true;
                        }
                        EventDelegate.Set(focusEff.GetComponent<UIButton>().onClick,OnFocus);
                    }
                }
            }
            SetGuideGirl(root.position);
            rootObj.SetActive(true);

            // Chat steps never show the arrow.
            this.arrowGo.SetActive(false);
		}
        else if (subStep.operation == "focus")
        {
            if (God.GetSingle() != null
                && God.GetSingle().GetEngine() != null
                && UIHandler.Instance.CurrentPageName.Equals("FightPage"))
            {
                God.GetSingle().Pause("GuideControl", true, true, false);
            }
            boxCollider.enabled = true;
            storyMask.enabled = false;
            // arg2 "1" keeps the mask clear and shows the arrow; any other value makes the mask
            // opaque and hides the arrow.
            if (subStep.arg2 == "1")
            {
                mask.alpha = 0;
                arrowGo.SetActive(true);
            }
            else
            {
                mask.alpha = 1;
                arrowGo.SetActive(false);
            }
            Transform trans = Utility.FindByPath(subStep.arg0);
            if (trans == null)
            {
                UIHandler.Instance.HideControl("GuideControl");
                GuideCenter.Instance.JumpGuide();
                return;
            }
            root.position = new Vector3(trans.position.x, trans.position.y, Trans.position.z);
            root.localPosition += offset;

            TempBtn = UIHandler.Instance.Instantiate(trans.gameObject, root, -offset);
            TempBtn.transform.localScale = Vector3.one * (trans.lossyScale.x / TempBtn.transform.lossyScale.x);
            // Unlike the other operations, the girl is placed from the clone's local position
            // rather than the root's world position.
            SetGuideGirl(TempBtn.transform.localPosition);
            // arg1 "1" shows the focus effect over the target without the hand and with its
            // collider off, so it only marks the target.
            if (subStep.arg1.Equals("1"))
            {
                focusEff.position = root.position;
                focusEff.gameObject.SetActive(true);
                focusHand.SetActive(false);
                focusEff.GetComponent<BoxCollider>().enabled = false;
                for (int i = 0; i < particles.Length; ++i)
                {
                    particles[i].loop = true;
                }
            }
            rootObj.SetActive(true);
            UIPanel[] panels = TempBtn.GetComponentsInChildren<UIPanel>();
            foreach (UIPanel p in panels)
            {
                // Lifts each panel in the clone into a 1000+ depth band so it draws above the
                // guide, keeping the last digit: depth 23 becomes 1004. A negative depth keeps a
                // negative remainder, e.g. -3 becomes 998.
                p.depth = 1000 + (p.depth % 10) + 1;
            }
            BoxCollider[] colliders = TempBtn.GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider col in colliders)
            {
                // The clone's colliders are off, so it is display only; a tap anywhere goes
                // through ClickBlank and advances.
                col.enabled = false;
            }
            if (subStep.scale > 0)
            {
                circleLight.localScale = Vector3.one * (subStep.scale / 100f);
            }
        }
        else if (subStep.operation == "drag")
        {
            if (God.GetSingle() != null
                && God.GetSingle().GetEngine() != null
                && UIHandler.Instance.CurrentPageName.Equals("FightPage"))
            {
                // Drag steps pass false as the first pause flag, unlike the other operations. The
                // blocker is off so the drag reaches the scene, and Update advances on the next
                // touch or WASD key.
                God.GetSingle().Pause("GuideControl", false, true, false);
            }
            boxCollider.enabled = false;
            storyMask.enabled = true;
            Transform trans = Utility.FindByPath(subStep.arg0);
            if (trans == null)
            {
                UIHandler.Instance.HideControl("GuideControl");
                GuideCenter.Instance.JumpGuide();
                return;
            }
            root.position = new Vector3(trans.position.x, trans.position.y, Trans.position.z);

            TempBtn = UIHandler.Instance.Instantiate(trans.gameObject, root);
            TempBtn.transform.localScale = Vector3.one * (trans.lossyScale.x / TempBtn.transform.lossyScale.x);
            SetGuideGirl(root.position);
            rootObj.SetActive(true);
            arrowGo.SetActive(true);
            if (subStep.scale > 0)
            {
                circleLight.localScale = Vector3.one * (subStep.scale / 100f);
            }
        }

        if (TempBtn != null && subStep.TargetScale > 0)
        {
            // TargetScale is also a percentage, applied on top of the matched scale, e.g. 120
            // makes the clone 1.2 times larger.
            TempBtn.transform.localScale *= subStep.TargetScale / 100f;
        }

        if (GuideCenter.Instance.showSkipBtn)
        {
            // Once the skip button is on, "click" and "focus" steps start with an opaque mask.
            if (subStep.operation == "click" || subStep.operation == "focus")
            {
                mask.alpha = 1;
            }
        }
        skipBtn.SetActive(GuideCenter.Instance.showSkipBtn);
        ShowTip(root.position);
        msgQueue.Clear();
        string soundMsg = string.Empty;
        if (!string.IsNullOrEmpty(subStep.sound))
        {
            if (subStep.sound[0].Equals('#'))
            {
                // A leading '#' marks one entry per occupation, picked by the occupation's numeric
                // value. The split leaves an empty first entry, so "#a#b" gives occupation 1 "a"
                // and occupation 2 "b", while occupation 0 or an out-of-range one gets an empty
                // string and plays nothing.
                string[] msg = subStep.sound.Split('#');
                for (int i = 0; i < msg.Length; i++)
                {
                    if ((int)GameInfo.UserInfo.Occupation == i)
                    {
                        soundMsg = msg[i];
                    }
                }
            }
            else
            {
                soundMsg = subStep.sound;
            }
        }
        if (!string.IsNullOrEmpty(soundMsg))
        {
			SoundMgr.GetSingle().play_long_se(soundMsg);
        }

		// Without a message the dialog is hidden and the queue stays empty, so ClickBlank on a
		// chat step advances at once.
		if(string.IsNullOrEmpty(subStep.msg))
		{
			dialog.Hide();
			return;
		}

		string voice = string.Empty;
		if(!string.IsNullOrEmpty(subStep.msg))
		{
			if(subStep.msg[0].Equals('#'))
			{
				string[] msg = subStep.msg.Split('#');
				for(int i = 0; i < msg.Length; i++)
				{
					if((int)GameInfo.UserInfo.Occupation == i)
					{
						voice = msg[i];
					}
				}
			}
			else
			{
				voice = subStep.msg;
			}
		}

        // '&' splits the message into pages; "hi&go" becomes two lines shown one per blank tap.
        string[] queue = voice.Split('&');

        foreach (string s in queue)
        {
            msgQueue.Enqueue(s);
        }

        ShowMsg();
	}

    public void OnFocus()
    {
        // Reached only through the focus effect's button, which the SWITCH_TARGET chat branch sets
        // up.
        GuideHelper.Instance.FocusTarget(SpriteTag.GOBLIN);
        GuideCenter.Instance.NextStep();
    }

    private bool isTimeLimitChatMode
    {
        get
        {
            // True for chat steps that carry any arg2 value.
            return subStep.operation == "chat" && !string.IsNullOrEmpty(subStep.arg2);
        }
    }

	//tip的位置
	public void ShowTip(Vector3 pos)
	{
        // Picks the tip panel by the target's world x: right of 0.4 uses leftTip, left of -0.4
        // uses rightTip, anything between uses topTip. The text follows the same '#'
        // per-occupation rule as the sound and message, and the step's point string gives the tip
        // offset.
        if(string.IsNullOrEmpty(subStep.tip))
        {
            tipRoot.SetActive(false);
            return;
        }
        tipRoot.SetActive(true);
		string tip = string.Empty;
		if(!string.IsNullOrEmpty(subStep.tip))
		{
			if(subStep.tip[0].Equals('#'))
			{
				string[] msg = subStep.tip.Split('#');
				for(int i = 0; i < msg.Length; i++)
				{
					if((int)GameInfo.UserInfo.Occupation == i)
					{
						tip = msg[i];
					}
				}
			}
			else
			{
                tip = subStep.tip;
			}
		}

		Vector3 t = Utility.GetVector(subStep.point);
        Debug.Log("pos.x:" + pos.x);
		if (pos.x > 0.4f)
		{
            Debug.Log("leftTip" + tip);
			topTip.Hide();
			leftTip.Show(tip, t, 0);
			rightTip.Hide();
		}
		else if(pos.x < - 0.4f)
		{
            Debug.Log("rightTip" + tip);
			topTip.Hide();
			leftTip.Hide();
			rightTip.Show(tip, t, 0);
		}
		else
		{
            Debug.Log("topTip" + tip);
			leftTip.Hide();
			rightTip.Hide();
			topTip.Show(tip, t, 0);
		}
	}

    public void ShowMsg()
    {
        Debug.Log("show msg msgQueue.Count:" + msgQueue.Count);
        // Nothing is dequeued when the queue is empty, so the dialog keeps showing its last line.
        if (msgQueue.Count == 0)
        {
            return;
        }
        string content = msgQueue.Dequeue();
		
        dialog.Show(content, Vector3.zero, 0);
    }

    public void SetGuideGirl(Vector3 pos)
    {
        // The girl only appears on steps that have a message.
        if (string.IsNullOrEmpty(subStep.msg))
        {
            girl.SetActive(false);
            return;
        }
        girl.SetActive(true);
        Vector3 relativePos = Vector3.zero;
        bool flip = true;
        // Without a point, the girl goes on the side away from the target. A target left of centre
        // puts her on the right and unflipped, and one above 0.2 puts her below. For example, pos
        // (-0.5, 0.3) selects br, and pos (0.1, 0) selects l with flip set.
        if (string.IsNullOrEmpty(subStep.point))
        {
            if (pos.x < 0 && pos.y > height)
            {
                flip = false;
                relativePos = br;
            }
            else if (pos.x < 0 && pos.y < -height)
            {
                flip = false;
                relativePos = tr;
            }
            else if (pos.x < 0)
            {
                flip = false;
                relativePos = r;
            }
            else if (pos.x >= 0 && pos.y > height)
            {
                flip = true;
                relativePos = bl;
            }
            else if (pos.x >= 0 && pos.y < -height)
            {
                flip = true;
                relativePos = tl;
            }
            else
            {
                flip = true;
                relativePos = l;
            }
        }
        else
        {
            // A point string overrides the choice; its z is forced to the shared depth, and flip
            // is true when its x is zero or negative.
            relativePos = Utility.GetVector(subStep.point);
            relativePos = new Vector3(relativePos.x, relativePos.y, z);
            flip = relativePos.x <= 0;
        }

        guideGirl.localPosition = relativePos;

        // After placement, her world y is clamped to the range -0.3 to 0.2 so she stays on screen
        // vertically; this local y hides the class constant.
        float y = Mathf.Clamp(guideGirl.position.y, -0.3f, 0.2f);

        guideGirl.position = new Vector3(guideGirl.position.x, y, guideGirl.position.z);
        guideGirl.GetComponent<UIModel>().animation.Play("Idle");
    }

    public Vector3 GetPositionOffset(int pos)
    {
        // Maps 1, 3, 4, 6, 7, 9 to the six offsets, laid out like a numeric keypad; every other
        // number falls back to l.
        switch (pos)
        {

            case 1:
                return bl;
            case 4:
            default:
                return l;
            case 7:
                return tl;
            case 3:
                return br;
            case 6:
                return r;
            case 9:
                return tr;
        }
    }

    public void Focus()
    {
        // Starts from a transparent mask and plays tweenAlpha forward; ClickBlank calls this on
        // the first blank tap of a click step.
        mask.alpha = 0;
        tweenAlpha.PlayForward();
    }

    /// <summary>
    /// 跳过新手引导
    /// </summary>
    public void JumpGuide()
    {
        GuideCenter.Instance.JumpGuide();
    }

    void Update()
    {
        // Polled every frame, but it only acts during a drag step. Any touch or WASD key then
        // frees the engine on FightPage and advances.
        if (InputProxy.TouchDown(0) || Input.GetKeyDown("w") || Input.GetKeyDown("a") || Input.GetKeyDown("s") || Input.GetKeyDown("d"))
        {
            if (subStep != null
                && subStep.operation == "drag")
            {
                if (God.GetSingle() != null 
                    && God.GetSingle().GetEngine() != null 
                    && UIHandler.Instance.CurrentPageName.Equals("FightPage"))
                {
                    God.GetSingle().Free("GuideControl");
                }

                GuideCenter.Instance.NextStep();
            }
        }
    }

    public void OnBtnPressed()
    {
        // Like the "next" case of OnBtnClick, it advances before running the target's handlers.
        Blocker.Instance.BlockGuide(false);
        Release();
        GuideCenter.Instance.NextStep();
        EventDelegate.Execute(this.events);
    }

    private static GameCore.StringCallBack adc;

    public void ClickBlank()
    {
        // A chat step pages through queued lines and advances after the last one; a SWITCH_TARGET
        // chat ignores blank taps and waits for OnFocus.
        if (subStep.operation == "chat" && subStep.arg1 != "SWITCH_TARGET")
        {
            if(msgQueue.Count > 0)
            {
                ShowMsg();
            }
            else
            {
                GuideCenter.Instance.NextStep();
            }
            
        }
        else if (subStep.operation == "click")
        {
            clickCount++;
            ShowMsg();
            // The first blank tap fades the mask in only while it is still transparent.
            if (clickCount >= 1 && mask.alpha == 0)
            {
                Focus();
            }
            if (clickCount >= 10)
            {
                // The flag lives in GuideCenter, so the skip button stays on for later steps too.
                GuideCenter.Instance.showSkipBtn = true;
                skipBtn.SetActive(true);
            }
            if (clickCount >= 20)
            {
                // From the 20th tap on, every tap opens the dialog again. Confirm skips the whole
                // guide; any other answer resets the count to 0.
                UIHandler.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty,
                                            Localization.Get(4576), s =>
                                            {
                                                if (s.Equals("confirm"))
                                                {
                                                    GuideCenter.Instance.JumpAllGuide();
                                                }
                                                else
                                                {
                                                    this.clickCount = 0;
                                                }
                                            },
                                            string.Empty);
            }
        }
        else if(subStep.operation == "focus")
        {
            // During a "focus" step any tap ends the step, since the clone itself cannot be
            // clicked.
            Release();
            GuideCenter.Instance.NextStep();
        }
    }

}
