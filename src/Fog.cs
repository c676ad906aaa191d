/*
 * Tints the camera image with fog: each frame OnRenderImage calls CheckResources, copies the
 * editor fields into the fog material's shader properties, then draws source through that material
 * into destination, or copies source unchanged when resources fail.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(Camera))]
[AddComponentMenu ("Image Effects/Fog")]
public class Fog : PostEffectsBase
{
	public float StartDistance;
	public Shader FogShader;

	private Material FogMaterial;

	public float Height;
	/// <summary>
	/// Divisor applied to StartDistance before it reaches the shader, so a StartDistance of 250 is
	/// sent as 2.5.
	/// </summary>
	private float StartDistanceRate=100.0f;

	public float Density=1.0f;
	public Color FogColor= Color.gray;

	private Matrix4x4 currentViewProjMat = Matrix4x4.identity;
	public float HeightScale=1.0f;
	
void CalculateViewProjection ()
{
}

	public override bool CheckResources ()
	{
		CheckSupport (true);
		// The returned material is stored back into FogMaterial, so later frames pass the same one
		// in.
		FogMaterial = CheckShaderAndCreateMaterial (FogShader,FogMaterial);
		
		if (!isSupported)
			return false;
		return true;
	}
	
void OnRenderImage(RenderTexture source, RenderTexture destination)
{

    if (CheckResources()==false)
    {
        Graphics.Blit(source, destination);
        return;
    }
      
    CalculateViewProjection();
    FogMaterial.SetTexture("_MainTex",source);
    FogMaterial.SetFloat("_StartDistance",StartDistance/StartDistanceRate);
    FogMaterial.SetFloat("_Density",Density);
    FogMaterial.SetColor("_FogColor",FogColor);
    
    // The shader receives the inverse of currentViewProjMat, not the matrix itself.
    Matrix4x4 viewProjInv = Matrix4x4.Inverse(currentViewProjMat);
    FogMaterial.SetMatrix("_InvViewProj",viewProjInv);
    
    FogMaterial.SetFloat("_Height",Height);
    FogMaterial.SetFloat("_HeightScale",HeightScale);
    // Draws through pass 0, using every property set above.
    Graphics.Blit(source,destination,FogMaterial,0);
    
}
}
