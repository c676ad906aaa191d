/*
 * Controls the 3D draw scene. The lazily found instance is reset to the origin with lights on, and
 * SetPosAndCamera parks the main camera at InitPos. PlayEffect restarts the effect and, on a first
 * draw, plays an animation whose transform Update copies to the camera every frame.
 */
using System;
using UnityEngine;
using GameCore;

public class ValkyrjaTreasureBackground : MonoBehaviour
{
	public GameObject LightsObj; // 特效
	public GameObject DrawEffectObj; // 特效
	public ParticleAnimator mPrticale;		// 光芒
	public Transform InitPos;	// 摄像机运动的初始位置
	
	public Animation DrawAnim;
	
	private Transform mCameraParent;   // 摄像机运动出发点
	
	/// <summary>
	/// Set by PlayEffect on a first draw and cleared here only by SetPosAndCamera; while true,
	/// Update drives the camera.
	/// </summary>
	public bool mIsPlayAnim = false;
	
	private static ValkyrjaTreasureBackground mInstance = null;
	public static ValkyrjaTreasureBackground Instance
	{
		get
		{
			// Found once from the UI unit named BaoKu and cached, so later reads reuse it.
			LoadBackground();
			return mInstance;
		}
	}
	private static void LoadBackground()
	{
		if(mInstance == null)
		{
			mInstance = Single<UIHandler>.Instance.GetUnitInstance("BaoKu").GetComponent<ValkyrjaTreasureBackground>();
		}
	}
	
	// 界面显示, 重置坐标
	public void SetPos()
	{
		World.GetSingle().SetMainCity(false);

		gameObject.SetActive(true);
		transform.position = Vector3.zero;
		transform.localRotation = Quaternion.identity;

		TurnLights (true);
	}
	
	// 抽卡开始设置位置和摄像机
	public void SetPosAndCamera()
	{
		SetPos();
		
		mIsPlayAnim = false;
		
		MainCamera.GetSingle().mCameraTransform.position = InitPos.position;
		MainCamera.GetSingle().mCameraTransform.rotation = InitPos.rotation;
		MainCamera.GetSingle().mCameraTransform.localScale = Vector3.zero;
	}

	// 开关灯
	public void TurnLights(bool turnOn)
	{
		LightsObj.SetActive(turnOn);
	}

	// 播放效果
	public void PlayEffect(bool again)
	{
		// Deactivating and then activating restarts the effect. With again set, the animation
		// stays hidden and the camera is not driven.
		DrawEffectObj.SetActive(false);
		DrawEffectObj.SetActive(true);
		DrawAnim.gameObject.SetActive(false);
		
		if(!again)
		{
			DrawAnim.gameObject.SetActive(true);
			mIsPlayAnim = true;
			DrawAnim.Play();
		}
	}
	
	// 停止效果
	public void StopEffect()
	{
		DrawEffectObj.SetActive(false);
	}

	void Update()
	{
		if(mIsPlayAnim)
		{
			MainCamera.GetSingle().mCameraTransform.position = DrawAnim.transform.position;
			MainCamera.GetSingle().mCameraTransform.rotation = DrawAnim.transform.rotation;
		}
	}
	
	// 关闭时重置相机
	private void OnDisable()
	{
		DrawAnim.gameObject.SetActive(false);
		// Hides the animation and resets the camera whenever the scene is turned off.
		MainCamera.GetSingle().ResetCamera();
	}
}
