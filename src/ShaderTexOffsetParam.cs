/*
 * Each frame, writes Value as the named texture's offset on the renderer's per-object material
 * instance, which is taken once in Awake.
 */
using UnityEngine;

public class ShaderTexOffsetParam : MonoBehaviour
{
    public string ParamaterName;
    public Vector2 Value;

    private Material mMainMaterial;

   
    void Awake()
    {
        Renderer r = this.GetComponent<Renderer>();
        this.mMainMaterial = r.material;
    }

    // Update is called once per frame
    void Update()
    {
        if(this.mMainMaterial != null) {
            this.mMainMaterial.SetTextureOffset(this.ParamaterName, Value);
        }
    }
}
