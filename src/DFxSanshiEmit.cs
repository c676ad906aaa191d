/*
 * At start, spawns num clones of a hidden template at this object's position, each facing a
 * direction deg_unit degrees further around the local Y axis. The editor gizmo draws the same
 * directions as rays, using the same angle math.
 */
using UnityEngine;

public class DFxSanshiEmit : MonoBehaviour {

	public GameObject pref;
    public int num;
    public float deg_unit;

    /// <summary>
    /// Directions are normalized right after, so this value never changes the result.
    /// </summary>
    private float _temp_radius = 100f;

    void Start()
    {
        pref.SetActive(false);
        if (num > 0) {
            Matrix4x4 matrix = new Matrix4x4();
            matrix.SetTRS(this.transform.position, this.transform.rotation, this.transform.localScale);
            for (int i = 0; i < num; i++)
            {
                Vector3 V = new Vector3();
                // Angle 0 points along +Z; with deg_unit 30, i = 3 gives 90 degrees, which is +X.
                V.x = Mathf.Sin(deg_unit * Mathf.Deg2Rad * i) * _temp_radius;
                V.z = Mathf.Cos(deg_unit * Mathf.Deg2Rad * i) * _temp_radius;
                V.Normalize();
                // MultiplyVector applies rotation and scale but not position, so a non-uniform
                // scale skews the directions.
                V = matrix.MultiplyVector(V);

                GameObject go = (GameObject)Instantiate(pref);
                go.transform.parent = this.transform;
                go.transform.position = this.transform.position;
                go.transform.localScale = pref.transform.localScale;
                // As the parent is cleared, the world scale is kept, so each clone carries the
                // emitter's scale.
                go.transform.parent = null;
                go.transform.rotation = Quaternion.LookRotation(V);
                go.SetActive(true);
            }
        }
    }

    void Update()
    {
       
    }

    public void OnDrawGizmos()
    {
        // The rays are drawn only in edit mode, and only when num is positive.
        if (!Application.isPlaying && num > 0)
        {
            Matrix4x4 matrix = new Matrix4x4();
            matrix.SetTRS(this.transform.position, this.transform.rotation, this.transform.localScale);
            Gizmos.matrix = matrix;
            for(int i = 0; i < num; i++) {
                Vector3 V = new Vector3();
                V.x = Mathf.Sin(deg_unit * Mathf.Deg2Rad * i) * _temp_radius;
                V.z = Mathf.Cos(deg_unit * Mathf.Deg2Rad * i) * _temp_radius;
                V.Normalize();
                Ray ray = new Ray(Vector3.zero, V);
                Gizmos.DrawRay(ray);
            }
        }
    }
}
