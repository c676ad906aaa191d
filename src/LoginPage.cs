/*
 * Runs the login screen: password login, account registration, password change, a quick login
 * built from the device identifier, and a developer settings panel. Awake binds events, copies
 * debug settings into the toggles and fills in the last stored credentials. OnEnable then either
 * sets up at once or loads the DRJM scene and continues in Init. Three tweens slide the login,
 * register and change-password panels, driven by the Switch methods. Each form checks its fields
 * in order and sends a NetworkHandler request. Success callbacks store the credentials in
 * SelectServerState and copy them back into the login fields.
 */
using System;
using UnityEngine;
using GameCore;
using System.Text.RegularExpressions;

public class LoginPage : View
{
    public UIInput AccountField;
    public UIInput PasswordField;
    public UIButton LoginBtn;
    GameObject mCloseObj;
    public UIToggle mExternalToggle;
    public UIToggle mMonserAiToggle;
    public UIToggle mTeamAiToggle;
    public UIToggle mDataLocalToggle;
	public UIToggle mGuideToggle;
	public UIToggle mReleaseToggle;
    public UIToggle mRunMapToggle;
    public UIToggle mPerformanceConfigToggle;

    // 环境配置
    public UIInput mPveUrl;
    public UIInput mPvePort;

    public UIInput mPvpUrl;
    public UIInput mPvpPort;

    public UIInput mPvp3Url;
    public UIInput mPvp3Port;

    public UIInput mZCUrl;
    public UIInput mZCPort;
	
	public UILabel tip;
    public UIInput mBasePing;
    public UILabel            mVersionLable;
    NetworkFrame.LastServerMsg m_server_msg;

    public TweenPosition mTweenPos;
    public UIPanel panel;
    Blur blur;

    /// <summary>
    /// Runs once before Start. Buttons and toggles are bound here, and the debug settings are
    /// copied into the toggles so the config panel opens showing the current values.
    /// </summary>
    void Awake()
    {
        MainCamera.GetSingle().OpenBlur(1, 1, 2);
        // 初始化必须的组件列表
        UIComponentAttribute.InitComponents(gameObject, this);
        // 按钮事件绑定
        EventDelegate.Set(LoginBtn.onClick, OnLogin);

        EventDelegate.Set(mExternalToggle.onChange, OnExternalToggle);

        mMonserAiToggle.value = DebugConfiger.GetSingle().MonsterAI();
        mTeamAiToggle.value = DebugConfiger.GetSingle().TeamAI();

        mDataLocalToggle.value = Config.useLocalData;
        mRunMapToggle.value = DebugConfiger.GetSingle().RunMap();
        mPerformanceConfigToggle.value = DebugConfiger.GetSingle().PerformanceConfig();
        mGuideToggle.value = Config.openGuide;
		// The release toggle is on only in product mode; CloseConfig maps it back to product or
		// develop mode.
		mReleaseToggle.value = Config.ModeDevelop == DevelopMode.DM_Product;

        // 关闭光圈，避免浪费cpu
        FastBloom _fb = MainCamera.GetSingle().mCamera.gameObject.GetComponent<FastBloom>();
        if (_fb != null)
        {
            _fb.enabled = false;
        }

        // 密码错误提示
        tip.enabled = false;
        // 记录上次登录的账号
        if (!string.IsNullOrEmpty(Single<SelectServerState>.Instance.AccountName))
        {
            AccountField.value = Single<SelectServerState>.Instance.AccountName;
        }
        // 记录上次登录的密码
        if (!string.IsNullOrEmpty(Single<SelectServerState>.Instance.PassWord))
        {
            PasswordField.value = Single<SelectServerState>.Instance.PassWord;
        }

        // Editing the register name hides the error tip that RegisterError turns on.
        EventDelegate.Set(register_name_input.onChange, OnInput);

        // The black cover sprite is enabled only when the game splash is not shown.
        black.enabled = !Config.showGameSpalsh;
    }

    public override bool UISound
    {
        get
        {
            return false;
        }
    }

    void OnInput()
    {
		tip.enabled = false;
	}
    public void OnClose()
    {
        MonoSingle<GameLogical>.Instance.QuitGameWithDialog();
    }

    /// <summary>
    /// Blocks input and resets all three panel tweens, which returns to the login layout each time
    /// the page is shown. Only InitDirectly lifts the blocker.
    /// </summary>
    void OnEnable()
    {
        MainCamera.GetSingle().OpenBlur(1, 3, 4);
        mVersionLable.text = string.Empty;
        Blocker.Instance.Block = true;
        logintween.ResetToOriginer();
        registertween.ResetToOriginer();
        changePassTween.ResetToOriginer();
        TLBtn.SetActive(false);
        BLBtn.SetActive(true);
        BRBtn.SetActive(true);

        // When an active object named Artist already exists, the async scene load is skipped.
        // Otherwise the logo stays up while DRJM loads, and Init runs when the load completes.
        GameObject _obj = GameObject.Find("Artist");
        if (_obj != null && _obj.activeSelf)
        {
            InitDirectly();
        }
        else
        {
            logoRoot.SetActive(true);
            black.enabled = !Config.showGameSpalsh;
            Single<SceneMgr>.Instance.LoadAsync("DRJM", Init, needBlackCover: false);
        }
    }

    void InitDirectly()
    {
        Blocker.Instance.Block = false;
        logoRoot.SetActive(false);
        Single<UIHandler>.Instance.HideControl("LoaderControl");
        Single<UIHandler>.Instance.ShowControl("VersionCheckControl", 980);
    }

    /// <summary>
    /// Does nothing if no DRJMScene instance exists after loading. Otherwise it switches the camera
    /// to login mode, activates the scene and replaces the loader with the version check control.
    /// It then waits before telling GameRooter the logo is done and hiding the logo.
    /// </summary>
    void Init()
    {
        if (MonoSingle<DRJMScene>.Instance != null)
        {
            MainCamera.GetSingle().SetInfo(null, CameraMode.LOGIN, null, true);
            MonoSingle<DRJMScene>.Instance.gameObject.SetActive(true);
            Single<UIHandler>.Instance.HideControl("LoaderControl");
            Single<UIHandler>.Instance.ShowControl("VersionCheckControl", 980);
            // With the splash on, the logo stays for 3 seconds; with it off, the wait is 0.
            var waitTime = Config.showGameSpalsh ? 3.0f : 0;
            Single<TimerMgr>.Instance.StaticWait(waitTime, () =>
            {
                Single<GameRooter>.Instance.LogoViewFinished();
                logoRoot.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Closes the blur that Awake and OnEnable open.
    /// </summary>
    void OnDisable()
    {
        MainCamera.GetSingle().CloseBlur();
    }

    /// <summary>
    /// Plays all three tweens backward to restore the login layout. TLBtn is shown only in the
    /// register and change views, BLBtn and BRBtn only in this one.
    /// </summary>
    public void SwitchLoginView()
    {
        logintween.Play(false);
        registertween.Play(false);
        changePassTween.Play(false);
        TLBtn.SetActive(false);
        BLBtn.SetActive(true);
        BRBtn.SetActive(true);
    }

    /// <summary>
    /// Only the register tween runs forward here, so the register panel slides in while the change
    /// panel stays back.
    /// </summary>
    public void SwitchRegisterView()
    {
        logintween.Play(true);
        registertween.Play(true);
        changePassTween.Play(false);
        TLBtn.SetActive(true);
        BLBtn.SetActive(false);
        BRBtn.SetActive(false);
    }

    public void SwitchChangePassView()
    {
        logintween.Play(true);
        registertween.Play(false);
        changePassTween.Play(true);
        TLBtn.SetActive(true);
		BLBtn.SetActive(false);
		BRBtn.SetActive(false);
		// The account is copied only when non-empty, so an existing entry in the change form is
		// not wiped.
		if(!string.IsNullOrEmpty(AccountField.value))
		{
			C_UserName.value = AccountField.value;
		}
    }

	/// <summary>
	/// Checks run in this order: name, old, new and confirm password must all be non-empty; new
	/// must equal confirm; new must differ from old. The first failure shows its dialog and stops.
	/// For example, new "abc" with confirm "abd" gives PassDiffErr. Only a success callback is
	/// passed to the request.
	/// </summary>
	public void OnConfirmChange()
	{
		if(string.IsNullOrEmpty(C_UserName.value)) {
			Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("PleaseInputUserName"));
			return;
		}

		if(string.IsNullOrEmpty(C_OldPass.value)) {
			Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("PleaseInputPassword"));
			return;
		}

		if(string.IsNullOrEmpty(C_NewPass.value)) {
			Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("NewPassErr"));
			return;
		}

		if(string.IsNullOrEmpty(C_ConfirmPass.value)) {
			Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("ConfirmPassErr"));
			return;
		}

		if(C_NewPass.value != C_ConfirmPass.value) {
			Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("PassDiffErr"));
			return;
		}

		if(C_NewPass.value == C_OldPass.value) {
			Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("PassIsSame"));
			return;
		}

		NetworkFrame.NetworkArgument arg = new NetworkFrame.NetworkArgument();
		arg.AddParam("username", C_UserName.value);
		arg.AddParam("oldPass", C_OldPass.value);
		arg.AddParam("newPass", C_NewPass.value);

		NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_PLATFROM_CHANGE_PASSWORD, arg, ChangeSuccess);
	}

	/// <summary>
	/// Stores the new password as the current one and refills the login fields, so the next Login
	/// sends the changed password.
	/// </summary>
	void ChangeSuccess(uint id, object msg) {
		Debug.Log("ChangeSuccess");

		SwitchLoginView();
		Single<SelectServerState>.Instance.AccountName = C_UserName.value;
		Single<SelectServerState>.Instance.PassWord = C_NewPass.value;
		AccountField.value = Single<SelectServerState>.Instance.AccountName;
		PasswordField.value = Single<SelectServerState>.Instance.PassWord;

        Single<UIHandler>.Instance.ShowPopView(Localization.Get("ChangeSuccess"));
	}

    /// <summary>
    /// Sets the placeholder text on all nine input fields.
    /// </summary>
    void Start()
    {
        // 初始化输入框
        Single<Utility>.Instance.InitBlackUIInput(AccountField, Localization.Get("UserName"));
        Single<Utility>.Instance.InitBlackUIInput(PasswordField, Localization.Get("PleaseInputPassword"));

        Single<Utility>.Instance.InitBlackUIInput(register_name_input, Localization.Get("UserName"));
        Single<Utility>.Instance.InitBlackUIInput(register_password_input, Localization.Get("InputPassword"));
        Single<Utility>.Instance.InitBlackUIInput(register_confirm_input, Localization.Get("ConfirmPassword"));

		Single<Utility>.Instance.InitBlackUIInput(C_UserName, Localization.Get("UserName"));
		Single<Utility>.Instance.InitBlackUIInput(C_OldPass, Localization.Get("InputOldPass"));
		Single<Utility>.Instance.InitBlackUIInput(C_NewPass, Localization.Get("InputNewPass"));
		Single<Utility>.Instance.InitBlackUIInput(C_ConfirmPass, Localization.Get("InputConfirmPass"));

    }

    void OnExternalToggle()
    {
        Config.InitLoginURL();
    }

    /// <summary>
    /// Does nothing while the password is empty. Otherwise it flips the global Config.ShowPassword,
    /// which Refresh reads again on every RefreshView.
    /// </summary>
    public void OnShowPassword()
    {
        if (string.IsNullOrEmpty(PasswordField.value))
        {
            return;
        }
        bool _show = Config.ShowPassword;
        Config.ShowPassword = !_show;
        RefreshPasswordView();
    }

    /// <summary>
    /// Shown mode switches the field to standard input and puts the plain text in the label. Hidden
    /// mode uses one asterisk per character, so "abc12" becomes "*****". In hidden mode an empty
    /// value returns before the label is touched.
    /// </summary>
    private void RefreshPasswordView()
    {
        if (Config.ShowPassword)
        {
            btnLabel.text = Localization.Get("HidePass");
            PasswordField.inputType = UIInput.InputType.Standard;
            PasswordField.label.text = PasswordField.value;
        }
        else
        {
            btnLabel.text = Localization.Get("ShowPass");
            PasswordField.inputType = UIInput.InputType.Password;
            if (string.IsNullOrEmpty(PasswordField.value))
            {
                return;
            }
            string _pass = string.Empty;
            for (int i = 0; i < PasswordField.value.Length; i++)
            {
                _pass += "*";
            }
            PasswordField.label.text = _pass;
        }
    }

    /// <summary>
    /// Config.ResetServerBranch and the version check control follow the local layout refresh.
    /// </summary>
    public override void RefreshView()
    {
        base.RefreshView();
        Refresh();
        Config.ResetServerBranch();
        Single<UIHandler>.Instance.ShowControl("VersionCheckControl", 980);
    }

    /// <summary>
    /// The settings button is visible only in develop mode. Once an account name is stored, quick
    /// login is hidden and the login button moves from x 124 to x 0.
    /// </summary>
    private void Refresh()
    {
        if (Config.ModeDevelop == DevelopMode.DM_Develop)
        {
            setting.SetActive(true);
        }
        else
        {
            setting.SetActive(false);
        }
        RefreshPasswordView();
        if (!string.IsNullOrEmpty(Single<SelectServerState>.Instance.AccountName))
        {
            QuickLoginBtn.SetActive(false);
            LoginBtnTr.localPosition = new Vector3(0, -160, 0);
        }
        else
        {
            QuickLoginBtn.SetActive(true);
            LoginBtnTr.localPosition = new Vector3(124, -160, 0);
        }
    }

    /// <summary>
    /// Marks LoginState as "LoginSuc"; OnQuickLogin sets "QuickLoginSuc" instead before ending in
    /// the same Login.
    /// </summary>
    public void OnLogin()
    {
        Single<SelectServerState>.Instance.LoginState = "LoginSuc";
		Login();
    }

	/// <summary>
	/// Requires a non-empty name and password. It sends the login command with LoginSuccess as the
	/// only callback.
	/// </summary>
	void Login() {
		if (string.IsNullOrEmpty(AccountField.value)) {
			Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("PleaseInputUserName"));
			return;
		}
		if (string.IsNullOrEmpty(PasswordField.value)) {
			Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("PleaseInputPassword"));
			return;
		}

		NetworkFrame.NetworkArgument arg = new NetworkFrame.NetworkArgument();
		arg.AddParam("username", AccountField.value);
		arg.AddParam("password", PasswordField.value);

		NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_PLATFROM_LOGIN, arg, LoginSuccess);
	}

    /// <summary>
    /// Builds credentials from the device identifier with hyphens removed: the first 8 characters
    /// become the name and the next 6 the password. For a 32-character identifier that is
    /// characters 0 to 7 and 8 to 13. Identifiers of 14 characters or fewer do nothing. The pair is
    /// sent as a registration; either outcome ends in Login with the same fields.
    /// </summary>
    public void OnQuickLogin()
    {
        Single<SelectServerState>.Instance.LoginState = "QuickLoginSuc";

        string udid = string.Empty;
        if (!string.IsNullOrEmpty(SystemInfo.deviceUniqueIdentifier))
        {
            udid = SystemInfo.deviceUniqueIdentifier.Replace("-", string.Empty);
        }

        if (udid.Length > 14)
        {
            string name = udid.Substring(0, 8);
            string pass = udid.Substring(8, 6);
            AccountField.value = name;
            PasswordField.value = pass;

            NetworkFrame.NetworkArgument arg = new NetworkFrame.NetworkArgument();
            arg.AddParam("username", name);
            arg.AddParam("password", pass);
            NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_PLATFROM_REGISTER, arg, QuickLoginSuccess, QuickLoginError);
        }
    }

	void QuickLoginError(uint id, object msg) {
		Login();
	}

    /// <summary>
    /// On "confirm" the password is written plainly into the label before the screenshot. Any other
    /// answer logs in directly.
    /// </summary>
    void QuickLoginSuccess(uint id, object msg)
    {
        Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, Localization.Get("shotCutSave"), (str) =>
            {
                if (str.Equals("confirm"))
                {
                    PasswordField.label.text = PasswordField.value;
                    Single<ScreenShot>.Instance.ShotCut();
                    Login();
                }
                else
                {
                    Login();
                }
            }, string.Empty
		);
    }

    /// <summary>
    /// Saves the credentials and keeps the response as a ServerToken, which is null if the message
    /// has another type. It then hides this page and raises "LoginPage.LoginSuccess".
    /// </summary>
    void LoginSuccess(uint id, object msg)
    {
        Single<SelectServerState>.Instance.AccountName = AccountField.value;
        Single<SelectServerState>.Instance.PassWord = PasswordField.value;
        serverToken = msg as NetworkFrame.ServerToken;

        Single<UIHandler>.Instance.HidePage("LoginPage");
        Single<EventManager>.Instance.SendEvent("LoginPage.LoginSuccess");
    }

    /// <summary>
    /// Mirrors ChangeSuccess: the new account fills the login fields, then LoginStateControl opens
    /// with the RegSuc argument.
    /// </summary>
    void RegisterSuccess(uint id, object msg)
    {
        Debug.Log("RegisterSuccess");

        SwitchLoginView();
        Single<SelectServerState>.Instance.AccountName = register_name_input.value;
        Single<SelectServerState>.Instance.PassWord = register_password_input.value;
        AccountField.value = Single<SelectServerState>.Instance.AccountName;
        PasswordField.value = Single<SelectServerState>.Instance.PassWord;

        Single<UIHandler>.Instance.ShowControl("LoginStateControl&RegSuc");
    }

    /// <summary>
    /// The empty-name check runs first. Then three special names end the method before any request:
    /// a switch-mode name only refreshes, a name containing ObdevexBMap in the editor sets up a
    /// debug map run, and a name containing DShowInfo pops up memory details. Other names go
    /// through normal validation.
    /// </summary>
    public void OnRegister()
    {
        // Allows 4 to 16 ASCII letters, digits or underscores: "ab_12" passes, while "ab" and
        // "a-b1" fail.
        string matchStr = @"^[0-9A-Za-z_]{4,16}$";

        if (string.IsNullOrEmpty(register_name_input.value))
        {
            Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("PleaseInputUserName"));
            return;
        }

        if (Single<Utility>.Instance.CheckSwitchMode(register_name_input.value))
        {
            RefreshView();
            return;
        }

        else if (register_name_input.value.Contains("ObdevexBMap") && Application.isEditor)
        {
            // Text after the first '@' becomes the debug map id, so "ObdevexBMap@12" sets 12;
            // without '@' the id is left unchanged.
            string[] strList = register_name_input.value.Split('@');
            if (strList.Length > 1)
            {
                FightState.Instance.DebugRunMapInitId = int.Parse(strList[1]);
            }
            Single<UIHandler>.Instance.ShowPopView("小明啊，毕竟是凡人!");
            RefreshView();
            DebugConfiger.GetSingle().SetBMap();
            return;
        }
        else if (register_name_input.value.Contains("DShowInfo"))
        {
            Single<UIHandler>.Instance.ShowPopView(string.Format("SysMem:{0} MemLv:{1} LowMem:{2}", SystemInfo.systemMemorySize, Config.MemLv, Config.LowMem));
            return;
        }
        else
        {
            if (Regex.IsMatch(register_name_input.value, matchStr) == false)
            {
                Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("userNameError"));
                return;
            }
            if (string.IsNullOrEmpty(register_password_input.value))
            {
                Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("PleaseInputPassword"));
                return;
            }
            // Exact, case-sensitive comparison of password and confirmation.
            if (!register_password_input.value.Equals(register_confirm_input.value))
            {
                Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get("passwordError"));
                return;
            }
        }

        NetworkFrame.NetworkArgument arg = new NetworkFrame.NetworkArgument();
        arg.AddParam("username", register_name_input.value);
        arg.AddParam("password", register_password_input.value);

        NetworkFrame.NetworkHandler.Instance.Request((uint)NetworkFrame.NetworkCmd.NC_MSG_PLATFROM_REGISTER, arg, RegisterSuccess, RegisterError);
    }

    /// <summary>
    /// Shows the tip; OnInput hides it on the next edit of the register name.
    /// </summary>
    void RegisterError(uint id, object err)
    {
        tip.enabled = true;
    }

    /// <summary>
    /// Slides the config panel in; CloseConfig plays the same tween in reverse.
    /// </summary>
    public void OnConfig()
    {
        mTweenPos.enabled = true;
        mTweenPos.PlayForward();
    }

    public void OnSysConfig()
    {
        Single<UIHandler>.Instance.ShowPage("SysSettingPage&1");
    }

    /// <summary>
    /// Writes every toggle back into DebugConfiger and sets the develop mode before Save. Calling
    /// RefreshView last lets the settings button follow the new mode.
    /// </summary>
    public void CloseConfig()
    {
        mTweenPos.enabled = true;
        mTweenPos.PlayReverse();

        DebugConfiger.GetSingle().SetDataLocal(mDataLocalToggle.value);
        DebugConfiger.GetSingle().SetTeamAI(mTeamAiToggle.value);
        DebugConfiger.GetSingle().SetMonsterAI(mMonserAiToggle.value, true);
        DebugConfiger.GetSingle().IsOpenGuide = mGuideToggle.value;
        DebugConfiger.GetSingle().SetRunMap(mRunMapToggle.value);
        DebugConfiger.GetSingle().SetPerformanceSwitch(mPerformanceConfigToggle.value);

		if (mReleaseToggle.value) {
			Config.ModeDevelop = DevelopMode.DM_Product;
		} else {
			Config.ModeDevelop = DevelopMode.DM_Develop;
		}

        DebugConfiger.GetSingle().Save();
        Config.InitLoginURL();
        RefreshView();
    }

	public TweenPosition logintween;
	public TweenPosition registertween;
	public TweenPosition changePassTween;
	public GameObject TLBtn;
	public GameObject BLBtn;
    public GameObject BRBtn;
    public GameObject setting;
	public UIInput register_name_input;
	public UIInput register_password_input;
    public UIInput register_confirm_input;
    public GameObject logoRoot;
    public UILabel btnLabel;
    public UIButton btn;

    public UIInput C_UserName;
    public UIInput C_OldPass;
    public UIInput C_NewPass;
	public UIInput C_ConfirmPass;
    public Transform LoginBtnTr;
    public GameObject QuickLoginBtn;
    public UISprite black;
    /// <summary>
    /// Set by LoginSuccess from the login response.
    /// </summary>
    public NetworkFrame.ServerToken serverToken;
}
