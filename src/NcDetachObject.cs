/*
 * Create attaches this component to a parent and stores the linked object, whose speed is adjusted
 * at runtime whenever the effect speed changes.
 */
using UnityEngine;

public class NcDetachObject : NcEffectBehaviour
{
	public GameObject	m_LinkGameObject;

	public static NcDetachObject Create(GameObject parentObj, GameObject linkObject)
	{
		NcDetachObject pDetachObject = parentObj.AddComponent<NcDetachObject>();
		pDetachObject.m_LinkGameObject = linkObject;
		return pDetachObject;
	}

	public override void OnUpdateEffectSpeed(float fSpeedRate, bool bRuntime)
	{
		if (bRuntime)
			AdjustSpeedRuntime(m_LinkGameObject, fSpeedRate);
	}
}
