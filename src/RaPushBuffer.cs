/*
 * Applies a buffer's client-side presentation to a sprite: status animation, sound, flying icon,
 * effect, buff icons, material, tint and animation stop. The constructor keeps the core buffer and
 * the data returned by GetBufferData. DoLogic acts only on the data fields that are set and
 * finishes in the same call. RaRemoveBuffer reverses these steps with matching Pop and Remove
 * calls keyed on the same fields.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class RaPushBuffer : IAction
{
	private ObscuredInt m_id;
	private ObscuredBool m_up;
	private ObscuredInt m_fx_id;
	private ObscuredInt m_fx_gid;

	private IBuffer m_core_buffer;
	private JDNBuffer m_client_effect;

	public RaPushBuffer(int _id, int _fxg_id, IBuffer _ceffect)
	{
		m_id = _id;
		m_fx_gid = _fxg_id;
		m_core_buffer = _ceffect;
		// If GetBufferData returns null, DoLogic applies nothing and just finishes.
		m_client_effect = _ceffect.GetBufferData();
	}

	public override void DoLogic()
	{
		if (m_client_effect != null)
		{
			if (!string.IsNullOrEmpty(m_client_effect.ani))
			{
				m_client_engine.GetSprite(m_id).PushStatusAni(m_client_effect.ani);
			}
			
			// se is used as a key into m_NSkillEffectSe_dic, and a value of zero or less means no
			// sound.
			if (m_client_effect.se > 0)
			{
				// When GetSelf returns a sprite, the sound plays only if the target is within 18
				// units of it. With no such sprite, the distance check is skipped and the sound
				// plays whenever the key exists.
				if (m_client_engine.GetSelf() != null)
				{
					if (Vector3.Distance(m_client_engine.GetSelf().GetPos(), m_client_engine.GetSprite(m_id).GetPos()) <= 18 && StaticDatar.G.m_NSkillEffectSe_dic.ContainsKey(m_client_effect.se))
					{
						var _e = StaticDatar.G.m_NSkillEffectSe_dic[m_client_effect.se];
						SoundMgr.GetSingle().play_se(_e.file_name, false, 0, false);
					}
				}
				else
				{
					if (StaticDatar.G.m_NSkillEffectSe_dic.ContainsKey(m_client_effect.se))
					{
						var _e = StaticDatar.G.m_NSkillEffectSe_dic[m_client_effect.se];
						SoundMgr.GetSingle().play_se(_e.file_name, false, 0, false);
					}
				}
			}

			if (!string.IsNullOrEmpty(m_client_effect.fly_icon))
			{
				// The last argument is true only when fly_dir equals 1; any other value passes
				// false.
				m_client_engine.GetSpritePage().FlySpecIcon(m_client_engine.GetSprite(m_id), m_client_effect.fly_icon, true, m_client_effect.fly_dir == 1);
			}

			if (m_client_effect.fx > 0)
			{
				// The effect is attached to the sprite's GameObject under m_fx_gid, which
				// RaRemoveBuffer later removes. The fx lookup has no guard, so fx must be a key of
				// m_NSkillEffectFx_dic or a KeyNotFoundException is thrown.
				FxMgr.GetSingle().Play(m_fx_gid, m_client_engine.GetSprite(m_id).GetGo(), StaticDatar.G.m_NSkillEffectFx_dic[m_client_effect.fx], true, false, -1, -1, m_id, Vector3.zero, null, null);
			}
			
			if (!string.IsNullOrEmpty(m_client_effect.icon))
			{
				// The buffer goes to each page that currently exists, and either page may be null.
				if (m_client_engine.GetFightPage() != null)
				{
					m_client_engine.GetFightPage().PushBuffer(m_client_engine.GetSprite(m_id), m_core_buffer);
				}

				if (m_client_engine.GetSpritePage() != null)
				{
					m_client_engine.GetSpritePage().PushBuffer(m_client_engine.GetSprite(m_id), m_core_buffer);
				}
			}

			if (!string.IsNullOrEmpty(m_client_effect.mat))
			{
				m_client_engine.GetSprite(m_id).PushMat(m_client_effect.mat);
			}

			if (!string.IsNullOrEmpty(m_client_effect.color))
			{
				// color must hold at least three comma-separated integers, e.g. "1,0,0" gives new
				// Color(1, 0, 0) with alpha 1. Fewer parts or non-integer text throws.
				var _c = m_client_effect.color.Split(',');
				var _color = new Color(int.Parse(_c[0]), int.Parse(_c[1]), int.Parse(_c[2]));
				m_client_engine.GetSprite(m_id).PushColor(_color);
			}

			// A stop_ani value of 1 halts the sprite's animation; on removal the same flag makes
			// RaRemoveBuffer reset the sprite to idle.
			if (m_client_effect.stop_ani == 1)
			{
				m_client_engine.GetSprite(m_id).GetAni().Stop();
			}
		}

		m_finish = true;
	}
}
