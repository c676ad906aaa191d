/*
 * A non-fullscreen view that shows a captured texture at the full view size and can save it as a
 * JPG for sharing.
 */
using UnityEngine;
using GameCore;

public class ShotCutPage : View {
    public UITexture cut_texture;
    public GameObject dialog;

    void Start() {

    }
    void Update() {

    }

    public override bool FullScreen {
        get {
            return false;
        }
    }

    void OnEnbale() {

    }

    public void Share() {
        string path = Config.FilePath + "share/shotcut.jpg";
        // mainTexture must be a Texture2D, as SetInfo sets it, or the cast throws.
        byte[] imagebytes = ((Texture2D)cut_texture.mainTexture).EncodeToJPG();
        Utility.WriteTexture(imagebytes, path);
    }
    public void SetInfo(Texture2D tex) {
        cut_texture.mainTexture = tex;
        cut_texture.width = (int)Config.ViewSize.x;
        cut_texture.height = (int)Config.ViewSize.y;
        cut_texture.transform.localScale = Vector3.one;
        // Hides the dialog each time a new capture is shown.
        dialog.SetActive(false);
    }
    void OnClose() {
        Single<UIHandler>.Instance.HideControl("ShotCutControl");//hidecontrol 本身是个堆栈。这样的打开关闭有可能出现问题。
    }
}
