/*
 * Lends cameras that draw into render textures, for views that show a model inside the
 * interface. FetchCamera hands out a free camera of the asked size (or makes one), FreeCamera
 * gives it back for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class RenderTextureCameraState
{
    public RenderTexture RenderTexture;
    public Camera RenderTextureCamera;
    public bool free;
}

public class RenderTextureManager
{
    List<RenderTextureCameraState> mStates = new List<RenderTextureCameraState>();

    public RenderTextureCameraState FetchCamera(int width, int height)
    {
        foreach (RenderTextureCameraState s in mStates)
        {
            if (s.free && s.RenderTextureCamera != null && s.RenderTexture.width == width && s.RenderTexture.height == height)
            {
                s.free = false;
                s.RenderTextureCamera.gameObject.SetActive(true);
                return s;
            }
        }
        RenderTextureCameraState state = new RenderTextureCameraState();
        state.RenderTexture = new RenderTexture(width, height, 24);
        GameObject go = new GameObject("RenderTextureCamera");
        Object.DontDestroyOnLoad(go);
        state.RenderTextureCamera = go.AddComponent<Camera>();
        state.RenderTextureCamera.targetTexture = state.RenderTexture;
        mStates.Add(state);
        return state;
    }

    public void FreeCamera(Camera camera)
    {
        foreach (RenderTextureCameraState s in mStates)
        {
            if (s.RenderTextureCamera == camera && camera != null)
            {
                s.free = true;
                camera.gameObject.SetActive(false);
            }
        }
    }
}
