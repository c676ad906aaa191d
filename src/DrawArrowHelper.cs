/*
 * Draws arrows as a line plus two short head strokes at the end point. Draw uses Gizmos, so it
 * belongs in a gizmo callback such as OnDrawGizmos. DrawDebug uses Debug lines, which last one
 * frame and can be called from ordinary update code.
 */
using UnityEngine;

public class DrawArrowHelper
{

	//Draw the arrow in scene and game view
	// StartPos表示线段的起始点, EndPos表示线段的终点
	// ArrowHeadLength表示箭头两条线段的长度
	// ArrowHeadAngle表示箭头线段和当前线的夹角
	public static void Draw(Vector3 StartPos, Vector3 EndPos, float arrowHeadLength=0.25f, float arrowHeadAngle=20f)
	{
		Gizmos.DrawLine(StartPos, EndPos);
		Vector3 direction = (EndPos - StartPos).normalized;
		// LookRotation turns local forward along the segment, and a further turn of 180 ±
		// arrowHeadAngle about Y aims each stroke back toward the start, one to each side. For
		// start (0,0,0), end (0,0,1), 20 degrees and length 0.25, the strokes run to about (-0.09,
		// 0, -0.23) and (0.09, 0, -0.23) from the end point.
		Vector3 TEMPLeft = Quaternion.LookRotation(direction) * Quaternion.Euler(0f, 180 + arrowHeadAngle, 0f) * new Vector3(0, 0, 1);
		Vector3 TEMPRight = Quaternion.LookRotation(direction) * Quaternion.Euler(0f, 180 - arrowHeadAngle, 0f) * new Vector3(0, 0, 1);
	
		Gizmos.DrawRay(EndPos, TEMPLeft * arrowHeadLength);
		Gizmos.DrawRay(EndPos, TEMPRight * arrowHeadLength);
	}
	
	//Draw the arrow in scene and game view
	public static void Draw(Vector3 StartPos, Vector3 EndPos, Color color ,float arrowHeadLength=0.25f, float arrowHeadAngle=20f)
	{
		// Gizmos.color stays set after the call, so gizmos drawn later in the same pass keep this
		// colour.
		Gizmos.color = color;
		Draw(StartPos, EndPos, arrowHeadLength,arrowHeadAngle);
	}
	
	// Draw the arrow in the scene and game window
	public static void DrawDebug(Vector3 StartPos, Vector3 EndPos, float arrowHeadLength=0.25f, float arrowHeadAngle=20f)
	{
		Debug.DrawLine(StartPos, EndPos);	
		Vector3 direction = (EndPos - StartPos).normalized;
		Vector3 TEMPLeft = Quaternion.LookRotation(direction) * Quaternion.Euler(0f, 180 + arrowHeadAngle, 0f) * new Vector3(0, 0, 1);
		Vector3 TEMPRight = Quaternion.LookRotation(direction) * Quaternion.Euler(0f, 180 - arrowHeadAngle, 0f) * new Vector3(0, 0, 1);
		
		Debug.DrawRay(EndPos, TEMPLeft * arrowHeadLength);
		Debug.DrawRay(EndPos, TEMPRight * arrowHeadLength);
	}
	
	//Draw the arrow in the scene and game window
	public static void DrawDebug(Vector3 StartPos, Vector3 EndPos, Color color, float arrowHeadLength=0.25f, float arrowHeadAngle=20f)
	{
		// The colour is passed to each Debug call directly, so no shared drawing state changes.
		Debug.DrawLine(StartPos, EndPos, color);
		
		Vector3 direction = (EndPos - StartPos).normalized;
		Vector3 TEMPLeft = Quaternion.LookRotation(direction) * Quaternion.Euler(0f, 180 + arrowHeadAngle, 0f) * new Vector3(0, 0, 1);
		Vector3 TEMPRight = Quaternion.LookRotation(direction) * Quaternion.Euler(0f, 180 - arrowHeadAngle, 0f) * new Vector3(0, 0, 1);
		
		Debug.DrawRay(EndPos, TEMPLeft * arrowHeadLength, color);
		Debug.DrawRay(EndPos, TEMPRight * arrowHeadLength, color);
	}
}
