/*
 * ShotCut runs GetCapture through the GameLogical singleton's StartCoroutine. GetCapture grabs the
 * whole screen as JPG and writes it to login.jpg under Config.FilePath, or in the Android camera
 * folder; on iPhone it also hands the path to PlatformProxy. CaptureScreenshot instead has Unity
 * save screencapture.png.
 */
using System.Collections;
using UnityEngine;
using GameCore;
using System.IO;

public class ScreenShot : Single<ScreenShot> {
    public void CaptureScreenshot() {
        Application.CaptureScreenshot("screencapture.png");
    }
    IEnumerator GetCapture() {
        // ReadPixels must wait until the frame is fully rendered, or it copies an incomplete
        // buffer.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, true);
        byte[] imagebytes = tex.EncodeToJPG();
        // The JPG bytes are already taken, so compressing and destroying the texture does not
        // affect the file.
        tex.Compress(false);
        UnityEngine.Object.Destroy(tex);
        string filename;
        filename = "login.jpg";
        string filePath = Config.FilePath + "shotcut/" + filename;
        if (Application.platform == RuntimePlatform.Android) {
            string destination = "/mnt/sdcard/DCIM/Camera";
            if (!System.IO.Directory.Exists(destination)) {
                System.IO.Directory.CreateDirectory(destination);
            }
            filePath = destination + "/" + filename;
        }
        Utility.WriteTexture(imagebytes, filePath);
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) {
            PlatformProxy.Instance.SavePhoto(filePath);
        } 
    }

    public void ShotCut() {
        MonoSingle<GameLogical>.Instance.StartCoroutine(GetCapture());
    }
}
