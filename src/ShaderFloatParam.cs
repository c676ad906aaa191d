/*
 * While playing, writes Value into the named float of this renderer's own material instance each
 * frame. In edit mode no material is fetched, so nothing is written.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShaderFloatParam: MonoBehaviour
{
    public string ParamaterName;
    public float Value;

    private Material mMainMaterial;

    // Use this for initialization
    void Awake()
    {
        if (Application.isPlaying) {
            Renderer r = this.GetComponent<Renderer>();
            this.mMainMaterial = r.material;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(this.mMainMaterial != null) {
            this.mMainMaterial.SetFloat(this.ParamaterName, Value);
        }
    }
}
