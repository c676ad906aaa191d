/*
 * Holds per-map fog, ambient, light map and bloom values plus a shadow direction and strength.
 * While DebugNow is on, Update pushes fog and ambient into RenderSettings every frame and asks
 * AvatarBank to reset materials. ApplyOne writes the shadow values into one skinned mesh's
 * material.
 */
using UnityEngine;

/// <summary>
/// 也是一个很重要的东西，比如说让场景很燥热之类的气氛设定类的东西
/// </summary>
public class MapConfig : MonoBehaviour
{ 
	#region 1、相关点光效果
		public bool DebugNow;
		public Vector4 LightDir;
		public float LightPower;
	
	#endregion
	
	#region 2、雾化效果
	    
		public bool Fog;
		public Color FogColor;
		public FogMode mFogMode;
		public float FogDensity;
		public float LinearFogStart;
		public float LinearFogEnd;
    #endregion
	
	#region 3、环境光
		public Color AmbientLight;
    #endregion
	
	#region 4、Light map0
		public Texture LightTex;
	#endregion
	
	#region 5、HDR
	    //Bloom效果
		public bool HDR = true;
		public float Threshhold = 0.25f;
		public float Intensity = 0.75f;
		public float BlurSize = 1.0f;
		public int BlurIterations = 1;
	#endregion
	
	
	
	/// <summary>
	/// 初始化
	/// </summary>
	void Start()
	{
		// Any inspector value is cleared here, so live preview must be switched on after play
		// starts.
		DebugNow = false;
	}
	
	/// <summary>
	/// 应用雾化与环境光设置
	/// </summary>
	private void ApplyConfig(){
		
		RenderSettings.fog = Fog;
		RenderSettings.fogColor = FogColor;
		RenderSettings.fogMode = mFogMode;
		RenderSettings.fogDensity = FogDensity;
		// Start and end distances take effect only in Linear fog mode, and density only in the
		// exponential modes.
		RenderSettings.fogStartDistance = LinearFogStart;
		RenderSettings.fogEndDistance = LinearFogEnd;
		RenderSettings.ambientLight = AmbientLight;
	}
	

	void Update() {
		
		if (DebugNow) {
			ApplyConfig();
			AvatarBank.GetSingle().ReSetMat();
		}
	}
	


	public void ApplyOne( SkinnedMeshRenderer _smr )
	{
		// HasProperty leaves materials whose shader lacks these properties untouched.
		// Renderer.material gives this renderer its own material copy, so only this mesh changes.
		if( _smr.material.HasProperty("_ShadowProjDir") )
		{
			_smr.material.SetVector("_ShadowProjDir", LightDir);
		}
		
		if( _smr.material.HasProperty("_ShadowIntensity") )
		{
			_smr.material.SetFloat("_ShadowIntensity", LightPower);
		}
	}
}
