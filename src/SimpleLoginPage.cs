/*
 * Shows only the logo and scene startup of the login flow, without any login forms. OnEnable
 * checks for an active Artist object and either sets up at once or loads the DRJM scene and
 * continues in Init. After the splash wait, Init tells GameRooter the logo is finished and raises
 * "SimpleLoginPage.visible".
 */
using UnityEngine;
using GameCore;

public class SimpleLoginPage : View {
    public GameObject logoRoot;
    public UISprite black;

    void Awake() {
        logoRoot.SetActive(true);
        black.enabled = !Config.showGameSpalsh;
    }

    public override bool UISound {
        get {
            return false;
        }
    }

    /// <summary>
    /// Input stays blocked until InitDirectly runs. The blur opens after either branch starts.
    /// </summary>
    void OnEnable() {
        Blocker.Instance.Block = true;
        GameObject _obj = GameObject.Find("Artist");
        if (_obj != null && _obj.activeSelf) {
            InitDirectly();
        } else {
            logoRoot.SetActive(true);
            black.enabled = !Config.showGameSpalsh;
            Single<SceneMgr>.Instance.LoadAsync("DRJM", Init, needBlackCover: false);
        }

        MainCamera.GetSingle().OpenBlur(1, 3, 4);
    }

    void OnDisable() {
        MainCamera.GetSingle().CloseBlur();
    }

    /// <summary>
    /// Left empty, so refreshing runs no base behaviour.
    /// </summary>
    public override void RefreshView() {
    }

    public override void ShowLastPage() {
    }

    void InitDirectly() {
        Blocker.Instance.Block = false;
        logoRoot.SetActive(false);
        Single<UIHandler>.Instance.HideControl("LoaderControl");
    }

    /// <summary>
    /// Does nothing if no DRJMScene instance exists. The wait is 2 seconds with the splash and 0
    /// without, timed by GlobalWait rather than StaticWait.
    /// </summary>
    void Init() {
        if (MonoSingle<DRJMScene>.Instance != null) {
            MainCamera.GetSingle().SetInfo(null, CameraMode.LOGIN, null, true);
            MonoSingle<DRJMScene>.Instance.gameObject.SetActive(true);
            Single<UIHandler>.Instance.HideControl("LoaderControl");
            var waitTime = Config.showGameSpalsh ? 2.0f : 0;
            Single<TimerMgr>.Instance.GlobalWait(waitTime, () => {
                Single<GameRooter>.Instance.LogoViewFinished();
                logoRoot.SetActive(false);

                Single<EventManager>.Instance.SendEvent("SimpleLoginPage.visible");
            });
        }
    }
}
