/*
 * Groups enums for prefab kind, axis and transform channel, with texture size tables.
 */
using UnityEngine;

public class NgEnum
{
	public enum PREFAB_TYPE
	{
		All = 0,
		ParticleSystem,
		LegacyParticle,
		NcSpriteFactory,
	}

	public enum AXIS
	{
		X,
		Y,
		Z,
	}



	public enum TRANSFORM
	{
		POSITION,
		ROTATION,
		SCALE,
	}

	/// <summary>
	/// Parallel to the array below: index 3 gives "256" and 256.
	/// </summary>
	public static string[] m_TextureSizeStrings = { "32", "64", "128", "256", "512", "1024", "2048", "4096", };
	public static int[] m_TextureSizeIntters = { 32, 64, 128, 256, 512, 1024, 2048, 4096 };
}
