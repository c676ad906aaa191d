// Stands in for the engine's audio API: sources and clips keep the values set on them; nothing is heard.
namespace UnityEngine
{
	public enum AudioSourceCurveType { CustomRolloff, SpatialBlend, ReverbZoneMix, Spread }

	public sealed class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		bool m_playing;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float time { get; set; }
		public int priority { get; set; } = 128;
		// a looping source plays until stopped; a one-shot has finished at once
		public bool isPlaying { get { return m_playing && loop; } }
		public void Play() { m_playing = true; }
		public void Play(ulong delay) { m_playing = true; }
		public void PlayDelayed(float delay) { m_playing = true; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_playing = false; }
		public void Pause() { m_playing = false; }
	}


	public sealed class Microphone
	{
		public static string[] devices { get { return new string[0]; } }
		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) { return AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false); }
		public static void End(string deviceName) { }
		public static bool IsRecording(string deviceName) { return false; }
		public static int GetPosition(string deviceName) { return 0; }
	}
}

namespace UnityEngine.Audio
{
	public enum AudioMixerUpdateMode { Normal, UnscaledTime }
}
