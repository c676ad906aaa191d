/*
 * Writes Value as the named texture's scale each frame. In edit mode this changes the shared
 * material asset; in play mode it changes a per-object instance.
 */
using UnityEngine;

[ExecuteInEditMode] 
public class ShaderTexScaleParam : MonoBehaviour
{
    public string ParamaterName;
    public Vector2 Value;

    private Material mMainMaterial;

    void Awake()
    {
        Renderer r = this.GetComponent<Renderer>();
        this.mMainMaterial = Application.isPlaying ? r.material : r.sharedMaterial;
    }

    // Update is called once per frame
    void Update()
    {
        if(this.mMainMaterial != null) {
            this.mMainMaterial.SetTextureScale(this.ParamaterName, Value);
        }
    }
}
