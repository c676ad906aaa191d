/*
 * Optionally resizes the required UISprite to its pixel-perfect size once, on Start.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class UISpriteEx : MonoBehaviour 
{
	public bool startMakePixelPerfect = false;
	void Start () 
	{
		if(startMakePixelPerfect)
			GetComponent<UISprite>().MakePixelPerfect();
	}
}
