/*
 * Shared static UI colors, with RGB channels written as 0–255 values divided by 255 to get Unity's
 * 0–1 range.
 */
using UnityEngine;

public class ColorHelper
{
	public static Color SGrayColor = new Color(0,1,1,1);
	
	// line font color
	public static Color LineGreenColor = new Color(90/255f,1,40/255f,1);
	public static Color LineBlueColor = new Color(50/255f,155/255f,1f,1f);
	public static Color LineRedColor = new Color(90/255f,15/255f,15/255f,1f);
	public static Color LineLightBlueColor = new Color(115/255f,220/255f,1,1);
	public static Color LineYellowColor = new Color(1,1,25/255f,1);
}
