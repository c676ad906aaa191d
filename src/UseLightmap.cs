/*
 * Switches scene lighting between its baked state and a flat look. Change(0) saves the lightmaps,
 * ambient and fog once and then applies flat values; Change(1) restores the saved ones. The up and
 * down keys call them.
 */
using UnityEngine;

public class UseLightmap : MonoBehaviour
{
	private LightmapData[] lightmap_data;
	private Color ambientColor;
	private Color fogColor;
	private bool cleared;

	public void Start()
	{
		lightmap_data = LightmapSettings.lightmaps;
        ambientColor = RenderSettings.ambientLight;
        fogColor = RenderSettings.fogColor;
	}

	void Update()
	{
		if (Input.GetKeyDown("up"))
		{
			Change(1);
		}
		if (Input.GetKeyDown("down"))
		{
			Change(0);
		}
	}
	
	public void Change(int i)
	{
		if (i == 0)
		{
			// This flag keeps a second Change(0) from saving the flat values over the originals.
			if (!cleared)
			{
				Start();
				cleared = true;
			}
            RenderSettings.ambientLight = Color.white;
            RenderSettings.fogColor = GameCore.Utility.GetColorFrom255(137, 93, 77, 255);
			LightmapSettings.lightmaps = new LightmapData[0];
		}
		if (i == 1)
		{
            RenderSettings.ambientLight = ambientColor;
            RenderSettings.fogColor = fogColor;
			LightmapSettings.lightmaps = lightmap_data;
			cleared = false;
		}
	}
}
