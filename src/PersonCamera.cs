/*
 * Keeps a camera pitched 30 degrees down behind a focus point above the target, drawing it closer
 * when untagged colliders block the view. Awake places it at the default distance; LateUpdate
 * repeats this each frame, casting a ray outward from the focus point and easing toward the
 * result.
 */
using UnityEngine;

public class PersonCamera : MonoBehaviour {
	public const float DISTANCE_DEAFULT = 20f;

	float distance;

	public Transform target;

	Vector3 payerTaget;

	public float target_offsety = 1.8f; 

	void Awake ()
	{
		distance = DISTANCE_DEAFULT;

		payerTaget = new Vector3(target.position.x , target.position.y + target_offsety, target.position.z);
		//计算相机的朝向
		var q = Quaternion.Euler(30, transform.eulerAngles.y, 0);
		//计算相机的位置
		var pos = payerTaget;

		// Back vector under the 30-degree pitch becomes (0, 0.5, -0.866) before yaw, so 20 units
		// puts the camera 10 up and about 17.3 back.
		pos += q * Vector3.back * distance;//控制摄像机相对于玩家的位置

		transform.position = pos;
		transform.LookAt(payerTaget);
	}

	void LateUpdate ()
	{
		payerTaget = new Vector3(target.position.x , target.position.y + target_offsety, target.position.z);
		//计算相机的朝向
		var q = Quaternion.Euler(30, transform.eulerAngles.y, 0);
		//计算相机的位置
		var pos = payerTaget + q * Vector3.back * distance;//控制摄像机相对于玩家的位置
		//进行射线检测，如果只选中场景中的物体
		RaycastHit[] hits =  Physics.RaycastAll(new Ray(payerTaget, (pos - payerTaget).normalized));
		// Reset each frame so the camera returns outward once the obstruction clears.
		distance = DISTANCE_DEAFULT;
		if(hits.Length > 0) {
			Debug.Log("hits.length:" + hits.Length);
			RaycastHit result = hits[0];
			bool found = false;
			foreach(RaycastHit h in hits) {
				// Only untagged colliders block; RaycastAll is unordered, so the nearest one is
				// searched for.
				if(string.Equals( h.collider.gameObject.tag , "Untagged") && (!found || h.distance < result.distance)) {
					result = h;
					found = true;
				}
			}
			Debug.Log(result.point + " " + result.collider.gameObject.tag);
			string tag =  result.collider.gameObject.tag;
			if(found) {
				distance = Vector3.Distance(result.point, payerTaget);
			}
			if(distance > DISTANCE_DEAFULT) {
				distance = DISTANCE_DEAFULT;
			}
		}

		pos = payerTaget + q * Vector3.back * distance;//控制摄像机相对于玩家的位置

		//进行相机位置设置
		transform.position = Vector3.Lerp(transform.position, pos, 0.3f);

		//相机朝向
		transform.LookAt(payerTaget);

		Debug.DrawRay(payerTaget, pos-payerTaget, Color.red);
	}
}
