/*
 * Deactivates its GameObject in Awake and again whenever it is enabled.
 */
using UnityEngine;

public class NcDontActive : NcEffectBehaviour
{
	void Awake()
	{
		gameObject.active	= false;
	}

	void OnEnable()
	{
		gameObject.active	= false;
	}
}
