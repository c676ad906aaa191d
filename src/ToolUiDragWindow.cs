/// <summary>
/// On each left-click, casts a ray from the mouse position through the skill tool's UI camera
/// against the "UI" layer only, and logs the game object whose collider it hits.
/// </summary>
public class ToolUiDragWindow : UnityEngine.MonoBehaviour
{
	// Update is called once per frame
	void Update()
	{
		if(UnityEngine.Input.GetMouseButtonDown(0))
		{
			UnityEngine.Vector3 _point = UnityEngine.Input.mousePosition;
			
			UnityEngine.Ray _ray = SkillMaker.GetSingle().UiCamera.ScreenPointToRay(_point);
			UnityEngine.RaycastHit _hit = new UnityEngine.RaycastHit();
			if(UnityEngine.Physics.Raycast(_ray,out _hit,UnityEngine.Mathf.Infinity,UnityEngine.LayerMask.GetMask("UI")))
			{
				UnityEngine.Debug.Log(_hit.collider.gameObject);
			}
		}
	}
}
