/*
 * Declares the usual Unity event methods on an NcEffectBehaviour, each with an empty body.
 */
using UnityEngine;

public class EffectScriptSample : NcEffectBehaviour
{
	void Awake()
	{
	}

	void Start()
	{

	}

	void Update()
	{

	}

	void FixedUpdate()
	{

	}

	public void LateUpdate()
	{

	}

	void OnDrawGizmos()
	{

	}
}
