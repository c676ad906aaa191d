/*
 * Clicking moves Hero at a fixed speed to the clicked point on the ground plane, while the main
 * camera follows a chain of waypoints from m_holder. UpdateCamera tracks which segment Hero is on
 * and places the camera at Hero. It blends the camera's heading between the current and next
 * segment directions, then applies the offset. It needs at least two waypoints.
 */
using UnityEngine;

public class WayCameraTester : MonoBehaviour
{
	public WaypointsHolder m_holder = null;
	
	private int m_index = 0;
	
	public GameObject Hero;
	
	private Vector3 m_taregt_pos = Vector3.zero;
	private Vector3 m_begin_pos = Vector3.zero;
	
	private float m_move_tick = 0.0f;
	private float m_mote_time = 0.0f;
	
	private float m_speed_value = 10.0f;
	
	private Vector3 m_debug_pos1 = Vector3.zero;
	private Vector3 m_debug_pos2 = Vector3.zero;
	private Vector3 m_debug_pos3 = Vector3.zero;
	
	public Vector3 camera_offset_pos = Vector3.zero;
	public Vector3 camera_offset_rotate = Vector3.zero;
	public float camera_look_dis = 0;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// Draws the three candidate points from the last UpdateCamera for scene-view debugging.
	/// </summary>
	public void OnDrawGizmos()
	{
		Gizmos.DrawSphere(m_debug_pos1,0.3f);
		Gizmos.DrawSphere(m_debug_pos2,0.3f);
		Gizmos.DrawSphere(m_debug_pos3,0.3f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetMouseButtonDown(0)){
			
			Vector3 screen_pos = Input.mousePosition;
			
			Ray ray = Camera.main.ScreenPointToRay(screen_pos);
			
			RaycastHit rh;
			rh = new RaycastHit();
			
			if(Physics.Raycast(ray,out rh)){
				
				if(rh.collider.gameObject != null){
					
					Vector3 world_pos = rh.point;
					
					world_pos.y = 0;
					
					m_begin_pos = Hero.transform.position;
					m_begin_pos.y = 0;
					
					m_taregt_pos = world_pos;				
					
					// Duration is distance over m_speed_value; e.g. 25 units at 10 per second
					// takes 2.5 seconds, and Lerp then uses the elapsed fraction.
					m_move_tick = m_mote_time = Vector3.Distance(m_begin_pos,m_taregt_pos)/m_speed_value;

				}
			}
			
		}
		
		if(m_move_tick > 0.0f)	
		{
			m_move_tick -= Time.deltaTime;
			
			if(m_move_tick <= 0.0f)
			{
				m_move_tick = -1.0f;
				
				Hero.transform.position = m_taregt_pos;
			}else{
				
				Hero.transform.position = Vector3.Lerp(m_begin_pos,m_taregt_pos,(1.0f - m_move_tick/m_mote_time));
			}
		}
		
		UpdateCamera();
	}
	
	private void UpdateCamera()
	{
		float total_dis = 0.0f;
		if(m_index == m_holder.wayPoints.Length - 1)
		{
			total_dis = Vector3.Distance(m_holder.wayPoints[m_index - 1].transform.position,m_holder.wayPoints[m_index].transform.position);	
		}else{
			total_dis = Vector3.Distance(m_holder.wayPoints[m_index].transform.position,m_holder.wayPoints[m_index + 1].transform.position);
		}
		
		// The points ChuiZu returns for the current, next and previous segments are each compared
		// by distance to Hero; at either end the neighbouring waypoint's own position is used
		// instead.
		Vector3 final_pos = ClientHelper.ChuiZu(m_holder,m_index,Hero.transform.position,true);
		
		Vector3 final_posn = m_holder.wayPoints[m_index + 1].transform.position;
		Vector3 final_posp = m_holder.wayPoints[m_index].transform.position;
		
		if(m_index < (m_holder.wayPoints.Length - 2))
		{
			final_posn = ClientHelper.ChuiZu(m_holder,m_index + 1,Hero.transform.position,true);
		}
		if(m_index > 0)
		{
			final_posp = ClientHelper.ChuiZu(m_holder,m_index - 1,Hero.transform.position,true);
		}
		
		m_debug_pos1 = final_pos;
		m_debug_pos2 = final_posn;
		m_debug_pos3 = final_posp;
		
		float curr_dis = 0.0f;
		
		float fx = Vector3.Distance(final_pos,Hero.transform.position);
		float fnx = Vector3.Distance(final_posn,Hero.transform.position);
		float fpx = Vector3.Distance(final_posp,Hero.transform.position);
		
		// The index steps only toward a neighbour strictly closer than both others, and stays
		// within 0 to Length-2, so index+1 is always valid.
		if(fnx < fx && fnx < fpx)
		{
			if(m_index < (m_holder.wayPoints.Length - 2))
			{
				m_index++;
			}
			
			final_pos = final_posn;
		}
		if(fpx < fx && fpx < fnx)
		{
			if(m_index > 0)
			{
				m_index--;
			}
			
			final_pos = final_posp;
		}
		
		curr_dis = Vector3.Distance(m_holder.wayPoints[m_index].transform.position,final_pos);

		Vector3 targetDir = (m_holder.wayPoints[m_index + 1].transform.position - m_holder.wayPoints[m_index].transform.position).normalized;
    	Quaternion rotationTarget = Quaternion.LookRotation(targetDir); 
		
		Camera.main.transform.position = Hero.transform.position;
		
		if(m_index < (m_holder.wayPoints.Length - 2))
		{
			Vector3 targetDirn = (m_holder.wayPoints[m_index + 2].transform.position - m_holder.wayPoints[m_index + 1].transform.position).normalized;
    		Quaternion rotationTargetn = Quaternion.LookRotation(targetDirn); 
			
			// Heading blends by progress along the segment; e.g. 4 units into a 10-unit segment
			// turns the camera 40% toward the next segment's direction.
			Camera.main.transform.rotation =  Quaternion.Lerp(rotationTarget,rotationTargetn,(curr_dis/total_dis));
		}else{
			Camera.main.transform.rotation = rotationTarget;
		}
		
		// Offsets apply in the camera's own space after the follow position and heading are set.
		Camera.main.transform.Translate(camera_offset_pos,Space.Self);
		Camera.main.transform.Rotate(camera_offset_rotate,Space.Self);
	}
}
