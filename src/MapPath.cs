/*
 * Draws green arrows from each path object to the next in array order, so the route's direction
 * shows in the editor.
 */
using UnityEngine;

//地图路径点
public class MapPath : MonoBehaviour
{
    public GameObject[] PathList;

    void Start()
    {
    }

    void Update()
	{

    }
    private void OnDrawGizmos()
    {
        if (PathList != null&& PathList.Length>0)
        {
            Gizmos.color = Color.green;


            // The loop stops one short of the end, so a list with one entry draws nothing.
            for (int i = 0; i < PathList.Length - 1;i++ )
            {
                Vector3 startPos = PathList[i].gameObject.transform.position;
                Vector3 endPos = PathList[i+1].gameObject.transform.position;
                Vector3 dir = (endPos - startPos).normalized;
                float dis = Vector3.Distance(endPos, startPos);
                // Rebuilding the end from the unit direction and the full distance lands on the
                // same point, so each arrow spans the whole gap.
                endPos = startPos + dir * dis;
                DrawArrowHelper.Draw(startPos, endPos);
            }

            // Restores white for gizmos drawn later.
            Gizmos.color = Color.white;
        }
    }
}
