/*
 * Drives the shared ProcessManager by calling its Update once every frame.
 */
using System;

using GameCore;

using UnityEngine;

public class process : MonoBehaviour
{
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
        Single<ProcessManager>.Instance.Update();
	}
}
