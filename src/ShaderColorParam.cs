using UnityEngine;

public class ShaderColorParam : MonoBehaviour
{
    public string ParamaterName;
    public Color Color;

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
        if(this.mMainMaterial != null) {
            this.mMainMaterial.SetColor(this.ParamaterName, Color);
        }
    }
}
