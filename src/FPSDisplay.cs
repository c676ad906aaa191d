/*
 * Draws a smoothed frame time and FPS at the top-left, sized to 2% of screen height.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	float deltaTime;

	void Update ()
	{
		// Moves the average a tenth of the way toward each new delta: 0.020 and 0.010 give 0.019.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnGUI ()
	{
		int w = Screen.width, h = Screen.height;
		GUIStyle style = new GUIStyle ();
		Rect rect = new Rect (0, 0, w, h * 2 / 100);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 100;
		style.normal.textColor = new Color (1.0f, 1.0f, 1.0f, 1.0f);
		float ms = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format ("{0:0.0} ms ({1:0.} fps)", ms, fps);
		GUI.Label (rect, text, style);
	}
}
