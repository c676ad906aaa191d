using UnityEngine;

public class ShaderVectorParam : MonoBehaviour {
    public string ParamaterName;
    public Vector4 Value;

    private Material mMainMaterial;

    // Use this for initialization
    void Awake()
    {
        Renderer r = this.GetComponent<Renderer>();
        this.mMainMaterial = r.material;
    }

    // Update is called once per frame
    void Update()
    {
        if (this.mMainMaterial != null) {
            this.mMainMaterial.SetVector(this.ParamaterName, Value);
        }
    }
}
