/*
 * Undoes what RaPushBuffer applied for a buffer. It pops the status animation, colour and
 * material, removes the effect group and the buff icons, and returns to idle when the data stopped
 * animation. Each step depends on the same data field that triggered it on push, so pushes and
 * pops pair up.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RaRemoveBuffer : IAction
{
	private ObscuredInt m_id;
	private ObscuredInt m_fxgid;
	private ObscuredBool m_up;
	
	private JDNBuffer m_buffer_data;
	private IBuffer m_core_buffer;

	public RaRemoveBuffer(int _id, int _fxgid, IBuffer _ceffect)
	{
		m_id = _id;
		m_fxgid = _fxgid;
		m_core_buffer = _ceffect;
		m_buffer_data = _ceffect.GetBufferData();
	}

	public override void DoLogic()
	{
		if (m_buffer_data != null)
		{
			//移除动作
			if (!string.IsNullOrEmpty(m_buffer_data.ani))
			{
				m_client_engine.GetSprite(m_id).PopStatusAni(m_buffer_data.ani);
			}

			// This runs whether or not the data had an fx, and removes by the group id given at
			// construction.
			FxMgr.GetSingle().RemoveFx(m_fxgid, true);

			//移除颜色
			if (!string.IsNullOrEmpty(m_buffer_data.color))
			{
				// The Color is rebuilt from the same string as on push, so PopColor receives a
				// value equal to the one that was pushed.
				var _c = m_buffer_data.color.Split(',');
				var _color = new Color(int.Parse(_c[0]), int.Parse(_c[1]), int.Parse(_c[2]));
				m_client_engine.GetSprite(m_id).PopColor(_color);
			}

			if (!string.IsNullOrEmpty(m_buffer_data.icon))
			{
				// Each page that currently exists is updated; either page may be null.
				if (m_client_engine.GetFightPage() != null)
				{
					m_client_engine.GetFightPage().RemoveBuffer(m_client_engine.GetSprite(m_id), m_core_buffer);
				}
				
				if (m_client_engine.GetSpritePage() != null)
				{
					m_client_engine.GetSpritePage().RemoveBuffer(m_client_engine.GetSprite(m_id), m_core_buffer);
				}
			}

			if (!string.IsNullOrEmpty(m_buffer_data.mat))
			{
				m_client_engine.GetSprite(m_id).PopMat(m_buffer_data.mat);
			}

			if (m_buffer_data.stop_ani == 1)
			{
				// The push halted the animation for this flag; ResetIdle(false) puts the sprite
				// back to idle.
				m_client_engine.GetSprite(m_id).ResetIdle(false);
			}
		}
		
		m_finish = true;
	}
}
