/*
 * Shows an off-screen camera render on the attached UITexture: Awake fetches a render-texture
 * camera state sized to the widget, and OnDestroy returns the camera through FreeCamera. The
 * camera's object follows this component's enabled state.
 */
using GameCore;
using ResourceLoad;
using UnityEngine;

// ReSharper disable once CheckNamespace
using Attribute = System.Attribute;

[RequireComponent(typeof(UITexture))]
public class CameraViewTexture : MonoBehaviour
{
    private UITexture mTexture;
    private Camera mCamera;
    private RenderTextureCameraState renderState;

	void Awake()
	{
		// Reading RenderState triggers the fetch, so the widget's width and height at Awake fix
		// the texture size.
		RenderTex.mainTexture = RenderState.RenderTexture;
	}

    public RenderTextureCameraState RenderState
    {
        get
        {
            if (renderState == null)
            {
                renderState = Single<UIHandler>.Instance.RenderTextureManager.FetchCamera(RenderTex.width, RenderTex.height);
            }
            return renderState;
        }
    }

    public Camera RenderCamera
    {
        get
        {
            if (mCamera == null)
            {
                mCamera = RenderState.RenderTextureCamera;
            }
            return mCamera;
        }
    }

    public UITexture RenderTex
    {
        get
        {
            if (mTexture == null)
            {
                mTexture = gameObject.GetComponent<UITexture>();
            }
            return mTexture;
        }
    }

    void OnEnable()
    {
        // mCamera is set only by reading RenderCamera; before that, enabling or disabling leaves
        // the camera untouched.
        if (mCamera != null)
        {
            mCamera.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (mCamera != null)
        {
            mCamera.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if(Single<UIHandler>.Instance.RenderTextureManager != null)
            Single<UIHandler>.Instance.RenderTextureManager.FreeCamera(mCamera);
    }
}
