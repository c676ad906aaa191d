/*
 * Modal dialog with a title, a message and a style-dependent set of buttons. OnEnable binds the
 * UIComponent fields, runs the open animation and sound and wires the buttons; OnDisable clears
 * those listeners. SetInfo fills in the text and, for '&'-separated content, an icon and cost
 * layout. The left and center buttons confirm. The right and close buttons and the block behind
 * the dialog cancel. Each of them destroys the dialog and then passes "confirm" or "cancel" to the
 * stored callback.
 */
using UnityEngine;
using GameCore;
using ResourceLoad;

public class Dialog : View
{
    [UIComponent("ConfirmButton")]
    public UIButton leftBtn;
    [UIComponent("CancelButton")]
    public UIButton rightBtn;
    [UIComponent("CenterConfirmButton")]
    public UIButton centerBtn;

    [UIComponent("HelpButton")]
    public UIButton helpBtn;

    [UIComponent("MsgLabel")]
    public UILabel contentLbl;
    [UIComponent("TitleLabel")]
    public UILabel titleLbl;
    [UIComponent("ConfirmLabel")]
    public UILabel rightLbl;
    [UIComponent("CancelLabel")]
    public UILabel leftLbl;
    [UIComponent("CenterLabel")]
    public UILabel centerLbl;

    [UIComponent("CloseButton")]
    public UIButton closeBtn;
    [UIComponent("Block")]
    public UIButton blcokBtn;

    [UIComponent("open_info0")]
    public UILabel open_info0;
    [UIComponent("icon")]
    public UISprite icon;
    [UIComponent("icon2")]
    public UITexture icon2;
    [UIComponent("open_info1")]
    public UILabel open_info1;
    [UIComponent("open_info2")]
    public UILabel open_info2;
    [UIComponent("cost")]
    public GameObject cost;
    [UIComponent("AutoLayout")]
    public Transform autoLayout;
    [UIComponent("Offset")]
    public Transform offset;
    [UIComponent("Offset")]
    public Animator anim;

    /// <summary>
    /// Set by SetInfo; when null, a click only closes the dialog.
    /// </summary>
    StringCallBack mCallback;

    bool m_isInitialized = false;

    /// <summary>
    /// Text shown by the help button; it is stored only in debug mode.
    /// </summary>
    string detailInfo = string.Empty;

    public void SetInfo(DialogStyle style, string title, string content, string detail = "")
    {
        SetInfo(style, title, content, null, detail);
    }

    public void OnHelpClick()
    {
        LogControl.ShowLogControl(detailInfo);
    }

    public void SetInfo(DialogStyle style, string title, string content, StringCallBack callback,string detail ="")
    {
        // Content that splits on '&' into at least four parts switches to the cost layout. Part 0
        // is text, part 1 an icon name, part 2 is shown in yellow before part 3, and an optional
        // part 4 goes to open_info2. For example, "A&coin&100&x\ny" gives "A", icon "coin", yellow
        // "100" followed by "  x", and "y" below.
        if (content != null && content.Contains("&") && content.Split('&').Length >= 4)
        {
            string[] info = content.Split('&');
            open_info0.text = info[0];
            icon.spriteName = info[1];

            var r = new Vector3();


            // Names missing from the icon atlas are loaded as a texture into icon2 through a
            // callback instead.
            if (icon.atlas.GetSprite(info[1]) == null)
            {

                icon.gameObject.SetActive(false);
                icon2.gameObject.SetActive(true);
                Single<TextureHandler>.Instance.LoadIconByName(info[1],
                        (tex) =>
                        {
                            icon2.mainTexture = tex;

                        }
                        );


            }
            else
            {
                icon.gameObject.SetActive(true);
                icon2.gameObject.SetActive(false);

            }
            var zhenqi = string.Empty;
            // Only the text after the first newline moves down to open_info2; text after a second
            // newline is dropped.
            if (!string.IsNullOrEmpty(info[3]) && info[3].Contains("\n")) {
                zhenqi = info[3].Split ( '\n' )[1];
                info[3] = info[3].Split ( '\n' )[0];
            }

            open_info1.text = info[2].YellowColor() + "  " + info[3];
            if ( info.Length > 4 )
            {
                zhenqi += info[4];
            }
            open_info2.text = zhenqi;
            cost.SetActive(true);
            contentLbl.enabled = false;
            Single<TimerMgr>.Instance.Wait ( 0f , () => {
                autoLayout.GetComponent<AutoLayout>().Reposition();
            }); 
        }
        else
        {
            cost.SetActive(false);
            contentLbl.enabled = true;
        }
        titleLbl.text = title;
        // The raw content is assigned even in the cost layout, where the label is disabled.
        contentLbl.text = content;

        mCallback = callback;

        // The help button appears only in debug mode and with a non-empty detail.
        if (Config.ModeDebug)
        {
            detailInfo = detail;
            if (!string.IsNullOrEmpty(detail))
            {
                helpBtn.gameObject.SetActive(true);
            }
            else
            {
                helpBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            helpBtn.gameObject.SetActive(false);
        }


        switch (style)
        {
            // Unknown styles fall back to OK and Cancel. The last three styles relabel rightLbl,
            // but OnEnable resets it to "confirm", so their labels hold only if SetInfo runs after
            // enabling.
            case DialogStyle.DS_OKAndCancel:
            default:
                centerBtn.gameObject.SetActive(false);
                leftBtn.gameObject.SetActive(true);
                rightBtn.gameObject.SetActive(true);
                break;
            case DialogStyle.DS_ConfirmOnly:
                centerBtn.gameObject.SetActive(true);
                leftBtn.gameObject.SetActive(false);
                rightBtn.gameObject.SetActive(false);
                break;
            case DialogStyle.DS_JumpCancel:
                centerBtn.gameObject.SetActive(false);
                leftBtn.gameObject.SetActive(true);
                rightBtn.gameObject.SetActive(true);
                rightLbl.text = Localization.Get(4593);
                break;
            case DialogStyle.DS_RechargeCancel:
                centerBtn.gameObject.SetActive(false);
                leftBtn.gameObject.SetActive(true);
                rightBtn.gameObject.SetActive(true);
                rightLbl.text = Localization.Get(4594);
                break;
            case DialogStyle.DS_BuyCancel:
                centerBtn.gameObject.SetActive(false);
                leftBtn.gameObject.SetActive(true);
                rightBtn.gameObject.SetActive(true);
                rightLbl.text = Localization.Get(4595);
                break;

        }
    }

    void OnEnable()
    {
        m_isInitialized = UIComponentAttribute.InitComponents(gameObject, this);
        if (!m_isInitialized)
        {
            Debug.LogError("Initialize failed!");
            return;
        }
        // While the game is paused the Animator is switched off, and a tween grows the panel from
        // 0.3 to full scale over 0.2 seconds instead.
        if (Time.timeScale == 0)
        {
            anim.enabled = false;
            offset.localScale = Vector3.one * 0.3f;
            TweenScale.Begin(offset.gameObject, 0.2f, Vector3.one);
        }
        else
        {
            anim.enabled = true;

        }

        SoundMgr.GetSingle().play_se("ui_sheetopen");


        // Listeners are added on every enable; OnDisable clears them so repeated openings do not
        // stack handlers.
        leftBtn.onClick.Add(new EventDelegate(this, "OnConfirmClick"));
        centerBtn.onClick.Add(new EventDelegate(this, "OnConfirmClick"));
        rightBtn.onClick.Add(new EventDelegate(this, "OnCancelClick"));
        closeBtn.onClick.Add(new EventDelegate(this, "OnCancelClick"));
        blcokBtn.onClick.Add(new EventDelegate(this, "OnCancelClick"));
        helpBtn.onClick.Add(new EventDelegate(this, "OnHelpClick"));

        rightLbl.text = Localization.Get("confirm");
        leftLbl.text = Localization.Get("cancel");


    }

    void OnDisable()
    {
        leftBtn.onClick.Clear();
        centerBtn.onClick.Clear();
        rightBtn.onClick.Clear();
        closeBtn.onClick.Clear();
        blcokBtn.onClick.Clear();
        helpBtn.onClick.Clear();
    }

    void OnConfirmClick()
    {
        // The dialog is destroyed before the callback gets "confirm"; OnCancelClick does the same
        // with "cancel".
        Single<UIHandler>.Instance.DestroyDialog(gameObject);
        if (mCallback != null)
        {
            mCallback("confirm");
        }
    }

    void OnCancelClick()
    {
        Single<UIHandler>.Instance.DestroyDialog(gameObject);
        if (mCallback != null)
        {
            mCallback("cancel");
        }
    }




}
