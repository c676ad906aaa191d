/*
 * Stand-in for the Flux sequencer's player (namespace Flux; the program holds its enums and
 * FCommentTrack): a sequence plays its frames with the engine's Time, hands each frame to the
 * tracks under it, and stops at its end or starts over when it loops.
 */
using UnityEngine;

namespace Flux
{
	public abstract class FTrack : MonoBehaviour
	{
		public abstract void UpdateEvents(int frame, float time);
	}

	public class FSequence : MonoBehaviour
	{
		public bool Loop;

		private int m_frameRate = 60;
		private int m_length = 600;
		private bool m_playing;
		private float m_time;

		public void Play()
		{
			m_playing = true;
		}

		public void Stop()
		{
			m_playing = false;
			m_time = 0f;
		}

		private void Update()
		{
			if (!m_playing)
				return;
			m_time += Time.deltaTime;
			int frame = (int)(m_time * m_frameRate);
			if (frame >= m_length)
			{
				if (!Loop)
				{
					Stop();
					return;
				}
				m_time -= (float)m_length / m_frameRate;
				frame -= m_length;
			}
			foreach (FTrack track in GetComponentsInChildren<FTrack>())
				track.UpdateEvents(frame, m_time);
		}
	}
}
