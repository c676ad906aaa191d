/*
 * Shakes the main camera with iTween for a set time, allowing one shake at a time through
 * FightState.CameraIsShaking. DoLogic takes the flag, records the camera's local position and
 * starts the shake. Update counts m_tick down, then stops iTween, restores the recorded position,
 * clears the flag and finishes. If a shake is already running, the new action finishes at once
 * without shaking.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using GameCore;
using System.Xml.Serialization;
using System;

public class RaScreenShake : IAction
{
	private ObscuredInt m_id;
	private ObscuredFloat m_x;
	private ObscuredFloat m_y;
	private ObscuredFloat m_time;
	private SeEffectPlayerMode m_mode;
	private ObscuredFloat m_tick;
	private Camera m_op_camera;
	private Vector3 m_pos_record;

	public RaScreenShake(int _id, float _x, float _y, float _time, SeEffectPlayerMode _mode)
	{
		m_id = _id;
		m_x = _x;
		m_y = _y;
		// m_tick counts down from the duration, while m_time keeps the original value.
		m_tick = m_time = _time;
		m_mode = _mode;
	}

	public override void DoLogic()
	{
		if (Single<FightState>.Instance.CameraIsShaking)
		{
			// Setting -1 keeps Update from counting down or releasing the flag that the running
			// shake owns.
			m_tick = -1;
			m_finish = true;
			return;
		}

		Single<FightState>.Instance.CameraIsShaking = true;
		m_op_camera = MainCamera.GetSingle().mCamera;
		m_pos_record = m_op_camera.transform.localPosition;

		switch (m_mode)
		{
			case SeEffectPlayerMode.SELF:
			{
				// In SELF mode only a character-type sprite shakes the camera, yet the flag is
				// still taken and the countdown still runs.
				if (m_client_engine.GetSprite(m_id).GetRawInfo().m_type == SpriteType.CHARACTER)
				{
					iTween.ShakePosition(m_op_camera.gameObject, iTween.Hash("amount", new Vector3(m_x, m_y, 0), "islocal", true));
				}
				break;
			}
			case SeEffectPlayerMode.ALL:
			{
				iTween.ShakePosition(m_op_camera.gameObject, iTween.Hash("amount", new Vector3(m_x, m_y, 0), "islocal", true));
				break;
			}
		}
	}

	public override void Update(float _dtime)
	{
		if (m_tick > 0)
		{
			m_tick -= _dtime;

			if (m_tick <= 0)
			{
				m_tick = -1;
				iTween.Stop(m_op_camera.gameObject);
				// Restoring the recorded local position removes any offset the shake left on the
				// camera.
				m_op_camera.gameObject.transform.localPosition = m_pos_record;
				m_finish = true;
				Single<FightState>.Instance.CameraIsShaking = false;
			}
		}
	}
}
