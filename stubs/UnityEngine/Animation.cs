// Stands in for the engine's animation API: clips, curves, Animation, Animator and the director playables.
// Nothing is animated: a played animation reports itself finished; curves are evaluated for real.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }

	[Serializable]
	internal struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] keys = new Keyframe[0];
		public AnimationCurve() { }
		AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (t > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0) return b.value;
				float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
				return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tan = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, tan), new Keyframe(timeEnd, valueEnd, tan, 0));
		}
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
		public bool legacy { get; set; } = true;
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference r) { return !ReferenceEquals(r, null); }
	}

	public sealed class AnimationState : TrackedReference
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1;
		public float length { get { return clip == null ? 0 : clip.length; } }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();
		// the clips that a view gives the component, each under its name
		[SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public AnimationCullingType cullingType { get; set; }
		// nothing plays: every animation has finished at once
		public bool isPlaying { get { return false; } }
		public bool IsPlaying(string name) { return false; }
		public AnimationState this[string name]
		{
			get
			{
				AnimationClip given = Array.Find(m_Animations, c => c != null && c.name == name);
				if (given != null && !m_states.Exists(s => s.name == name)) AddClip(given, name);
				return m_states.Find(s => s.name == name);
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			m_states.RemoveAll(s => s.name == newName);
			m_states.Add(new AnimationState { clip = clip, name = newName });
		}
		public void RemoveClip(AnimationClip clip) { m_states.RemoveAll(s => s.clip == clip); }
		public int GetClipCount() { return m_states.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public bool Play() { return clip != null || m_states.Count > 0; }
		public bool Play(string animation) { return this[animation] != null; }
		/// <summary>
		/// Unlike Unity, where CrossFade fades the named animation in over time and fades the
		/// others out, this stub changes no state, so the named animation is neither started nor
		/// faded.
		/// </summary>
		public void CrossFade(string animation) { }
		public AnimationState PlayQueued(string animation) { return this[animation]; }
		public AnimationState CrossFadeQueued(string animation) { return this[animation]; }
		/// <summary>
		/// Unity's Stop halts every playing animation and rewinds it; here nothing plays, so the
		/// body is empty and every AnimationState keeps its time and enabled values as they were
		/// set.
		/// </summary>
		public void Stop() { }
		public void Blend(string animation) { }
		public void Blend(string animation, float targetWeight, float fadeLength) { }
		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }
	}

	public class Avatar : Object { }
	public class Animator : Behaviour { }

	public struct HumanPose
	{
		public Vector3 bodyPosition;
		public Quaternion bodyRotation;
		public float[] muscles;
	}

	public class HumanPoseHandler : IDisposable
	{
		HumanPose m_pose;
		/// <summary>
		/// Unlike Unity, whose handler reads and writes the pose of the avatar's bones under root,
		/// this stub ignores both arguments. GetHumanPose only hands back the last pose given to
		/// SetHumanPose, which starts from the identity rotation, a zero position and a
		/// fixed-length array of zero muscles.
		/// </summary>
		public HumanPoseHandler(Avatar avatar, Transform root) { m_pose.bodyRotation = Quaternion.identity; m_pose.muscles = new float[95]; }
		public void GetHumanPose(ref HumanPose humanPose) { humanPose = m_pose; }
		public void SetHumanPose(ref HumanPose humanPose) { m_pose = humanPose; }
		public void Dispose() { }
	}
}

namespace UnityEngine.Experimental.Director
{
	public enum PlayState { Paused, Playing }
	public enum DirectorUpdateMode { DSPClock, GameTime, UnscaledGameTime, Manual }

	public struct FrameData
	{
		public int updateId { get; set; }
		public float time { get; set; }
		public float lastTime { get; set; }
		public float deltaTime { get; set; }
		public float timeScale { get; set; }
		public double dTime { get; set; }
		public double dLastTime { get; set; }
		public double dDeltaTime { get; set; }
		public double dtimeScale { get; set; }
	}

	// a graph of playables: inputs, outputs and weights are kept; nothing is evaluated
	public class Playable : IDisposable
	{
		readonly List<Playable> m_inputs = new List<Playable>();
		readonly List<float> m_weights = new List<float>();
		readonly List<Playable> m_outputs = new List<Playable>();
		public double time { get; set; }
		public PlayState state { get; set; }
		public int inputCount { get { return m_inputs.Count; } }
		public int outputCount { get { return m_outputs.Count; } }

		public static bool Connect(Playable source, Playable target) { return Connect(source, target, -1, -1); }
		public static bool Connect(Playable source, Playable target, int sourceOutputPort, int targetInputPort)
		{
			if (source == null || target == null) return false;
			if (targetInputPort < 0 || targetInputPort >= target.m_inputs.Count) { target.m_inputs.Add(source); target.m_weights.Add(0); }
			else target.m_inputs[targetInputPort] = source;
			source.m_outputs.Add(target);
			return true;
		}
		public static void Disconnect(Playable target, int inputPort)
		{
			if (inputPort < 0 || inputPort >= target.m_inputs.Count || target.m_inputs[inputPort] == null) return;
			target.m_inputs[inputPort].m_outputs.Remove(target);
			target.m_inputs[inputPort] = null;
		}
		internal void RemoveAt(int port) { Disconnect(this, port); m_inputs.RemoveAt(port); m_weights.RemoveAt(port); }
		public Playable GetInput(int inputPort) { return inputPort >= 0 && inputPort < m_inputs.Count ? m_inputs[inputPort] : null; }
		public Playable[] GetInputs() { return m_inputs.ToArray(); }
		public void GetInputs(List<Playable> inputList) { inputList.Clear(); inputList.AddRange(m_inputs); }
		public Playable GetOutput(int outputPort) { return outputPort >= 0 && outputPort < m_outputs.Count ? m_outputs[outputPort] : null; }
		public Playable[] GetOutputs() { return m_outputs.ToArray(); }
		public void GetOutputs(List<Playable> outputList) { outputList.Clear(); outputList.AddRange(m_outputs); }
		public void ClearInputs() { for (int i = m_inputs.Count - 1; i >= 0; i--) RemoveAt(i); }
		public float GetInputWeight(int inputIndex) { return inputIndex >= 0 && inputIndex < m_weights.Count ? m_weights[inputIndex] : -1; }
		public bool SetInputWeight(int inputIndex, float weight)
		{
			if (inputIndex < 0 || inputIndex >= m_weights.Count) return false;
			m_weights[inputIndex] = weight;
			return true;
		}
		public virtual void PrepareFrame(FrameData info) { }
		public virtual void ProcessFrame(FrameData info, object playerData) { }
		public virtual void OnSetTime(float localTime) { }
		public virtual void OnSetPlayState(PlayState newState) { }
		public void Dispose() { ClearInputs(); }
	}

	public class AnimationPlayable : Playable
	{
		public AnimationPlayable() { }
		public AnimationPlayable(bool final) { }
		public virtual int AddInput(AnimationPlayable source) { Connect(source, this); return inputCount - 1; }
		public virtual bool SetInput(AnimationPlayable source, int index) { return Connect(source, this, -1, index); }
		public virtual bool SetInputs(IEnumerable<AnimationPlayable> sources)
		{
			RemoveAllInputs();
			foreach (AnimationPlayable p in sources) AddInput(p);
			return true;
		}
		public virtual bool RemoveInput(int index) { if (index < 0 || index >= inputCount) return false; RemoveAt(index); return true; }
		public virtual bool RemoveInput(AnimationPlayable playable) { return RemoveInput(Array.IndexOf(GetInputs(), playable)); }
		public virtual bool RemoveAllInputs() { ClearInputs(); return true; }
	}

	public class AnimationClipPlayable : AnimationPlayable
	{
		public AnimationClipPlayable(AnimationClip clip) { this.clip = clip; }
		public AnimationClip clip { get; private set; }
		public float speed { get; set; } = 1;
	}

	public class AnimationMixerPlayable : AnimationPlayable
	{
		public AnimationMixerPlayable() { }
		public AnimationMixerPlayable(bool final) { }
		public bool SetInputs(AnimationClip[] clips) { return SetInputs(Array.ConvertAll(clips, c => (AnimationPlayable)new AnimationClipPlayable(c))); }
	}
}
