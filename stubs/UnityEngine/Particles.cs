// Stands in for the engine's particle API: systems and modules keep the values set on them; nothing is emitted.
using System;

namespace UnityEngine
{
	public enum ParticleSystemAnimationType { WholeSheet, SingleRow }
	public enum ParticleSystemCollisionQuality { High, Medium, Low }
	public enum ParticleSystemCollisionType { Planes, World }
	public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
	public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
	public enum ParticleSystemEmissionType { Time, Distance }
	public enum ParticleSystemShapeType { Sphere, SphereShell, Hemisphere, HemisphereShell, Cone, Box, Mesh, ConeShell, ConeVolume, ConeVolumeShell, Circle, CircleEdge, SingleSidedEdge, MeshRenderer, SkinnedMeshRenderer }
	public enum ParticleSystemMeshShapeType { Vertex, Edge, Triangle }

	/// <summary>
	/// Gradient has no members in this stub, unlike Unity's, which holds colour and alpha keys and
	/// can evaluate a colour at a time.
	/// </summary>
	[Serializable]
	public class Gradient { }

	public class ParticleSystem : Component
	{
		public struct Burst
		{
			public float time { get; set; }
			public short maxCount { get; set; }
			public Burst(float time, short count) { this.time = time; maxCount = count; }
		}

		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode { get; set; }
			public float curveScalar { get; set; }
			public AnimationCurve curveMax { get; set; }
			public AnimationCurve curveMin { get; set; }
			public float constantMax { get; set; }
			public float constantMin { get; set; }
			public float constant { get { return constantMax; } set { constantMax = value; } }
			public MinMaxCurve(float constant) : this() { mode = ParticleSystemCurveMode.Constant; constantMax = constant; }
			public MinMaxCurve(float scalar, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveScalar = scalar; curveMax = curve; }
			public MinMaxCurve(float scalar, AnimationCurve min, AnimationCurve max) : this() { mode = ParticleSystemCurveMode.TwoCurves; curveScalar = scalar; curveMin = min; curveMax = max; }
			public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; }
			public float Evaluate(float time) { return mode == ParticleSystemCurveMode.Constant ? constantMax : mode == ParticleSystemCurveMode.TwoConstants ? (constantMin + constantMax) / 2 : curveMax == null ? 0 : curveMax.Evaluate(time) * curveScalar; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			public ParticleSystemGradientMode mode { get; set; }
			public Gradient gradientMax { get; set; }
			public Gradient gradientMin { get; set; }
			public Color colorMax { get; set; }
			public Color colorMin { get; set; }
			public Color color { get { return colorMax; } set { colorMax = value; } }
			public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMax = color; }
			public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; gradientMax = gradient; }
			public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
			public MinMaxGradient(Gradient min, Gradient max) : this() { mode = ParticleSystemGradientMode.TwoGradients; gradientMin = min; gradientMax = max; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		// the modules are views onto their system, as in the engine: changing a copy changes the system
		public struct EmissionModule
		{
			internal ParticleSystem m_ps;
			public bool enabled { get { return m_ps.m_emission; } set { m_ps.m_emission = value; } }
			public MinMaxCurve rate { get { return m_ps.m_rate; } set { m_ps.m_rate = value; } }
			public ParticleSystemEmissionType type { get { return m_ps.m_emissionType; } set { m_ps.m_emissionType = value; } }
			public int burstCount { get { return m_ps.m_bursts.Length; } }
			public void SetBursts(Burst[] bursts) { m_ps.m_bursts = (Burst[])bursts.Clone(); }
			public void SetBursts(Burst[] bursts, int size) { m_ps.m_bursts = new Burst[size]; Array.Copy(bursts, m_ps.m_bursts, Math.Min(size, bursts.Length)); }
			public int GetBursts(Burst[] bursts) { int n = Math.Min(bursts.Length, m_ps.m_bursts.Length); Array.Copy(m_ps.m_bursts, bursts, n); return n; }
		}

		public struct ShapeModule
		{
			internal ParticleSystem m_ps;
			ShapeData D { get { return m_ps.m_shape; } }
			public bool enabled { get { return D.enabled; } set { D.enabled = value; } }
			public ParticleSystemShapeType shapeType { get { return D.shapeType; } set { D.shapeType = value; } }
			public bool randomDirection { get { return D.randomDirection; } set { D.randomDirection = value; } }
			public float radius { get { return D.radius; } set { D.radius = value; } }
			public float angle { get { return D.angle; } set { D.angle = value; } }
			public float length { get { return D.length; } set { D.length = value; } }
			public Vector3 box { get { return D.box; } set { D.box = value; } }
			public ParticleSystemMeshShapeType meshShapeType { get { return D.meshShapeType; } set { D.meshShapeType = value; } }
			public Mesh mesh { get { return D.mesh; } set { D.mesh = value; } }
			public MeshRenderer meshRenderer { get { return D.meshRenderer; } set { D.meshRenderer = value; } }
			public SkinnedMeshRenderer skinnedMeshRenderer { get { return D.skinnedMeshRenderer; } set { D.skinnedMeshRenderer = value; } }
			public bool useMeshMaterialIndex { get { return D.useMeshMaterialIndex; } set { D.useMeshMaterialIndex = value; } }
			public int meshMaterialIndex { get { return D.meshMaterialIndex; } set { D.meshMaterialIndex = value; } }
			public bool useMeshColors { get { return D.useMeshColors; } set { D.useMeshColors = value; } }
			public float normalOffset { get { return D.normalOffset; } set { D.normalOffset = value; } }
			public float arc { get { return D.arc; } set { D.arc = value; } }
		}
		internal class ShapeData
		{
			public bool enabled = true, useMeshMaterialIndex, useMeshColors = true, randomDirection;
			public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
			public float radius = 1, angle = 25, length = 5, normalOffset, arc = 360;
			public Vector3 box = Vector3.one;
			public ParticleSystemMeshShapeType meshShapeType;
			public Mesh mesh;
			public MeshRenderer meshRenderer;
			public SkinnedMeshRenderer skinnedMeshRenderer;
			public int meshMaterialIndex;
		}

		public struct ColorOverLifetimeModule
		{
			internal ParticleSystem m_ps;
			public bool enabled { get { return m_ps.m_colorLifeOn; } set { m_ps.m_colorLifeOn = value; } }
			public MinMaxGradient color { get { return m_ps.m_colorLife; } set { m_ps.m_colorLife = value; } }
		}
		public struct ColorBySpeedModule
		{
			internal ParticleSystem m_ps;
			public bool enabled { get { return m_ps.m_colorSpeedOn; } set { m_ps.m_colorSpeedOn = value; } }
			public MinMaxGradient color { get { return m_ps.m_colorSpeed; } set { m_ps.m_colorSpeed = value; } }
			public Vector2 range { get { return m_ps.m_colorSpeedRange; } set { m_ps.m_colorSpeedRange = value; } }
		}
		public struct RotationOverLifetimeModule
		{
			internal ParticleSystem m_ps;
			public bool enabled { get { return m_ps.m_rotLifeOn; } set { m_ps.m_rotLifeOn = value; } }
			public MinMaxCurve z { get { return m_ps.m_rotLife; } set { m_ps.m_rotLife = value; } }
		}

		internal bool m_emission = true, m_colorLifeOn, m_colorSpeedOn, m_rotLifeOn;
		internal MinMaxCurve m_rate = new MinMaxCurve(10), m_rotLife;
		internal ParticleSystemEmissionType m_emissionType;
		internal Burst[] m_bursts = new Burst[0];
		internal ShapeData m_shape = new ShapeData();
		internal MinMaxGradient m_colorLife, m_colorSpeed;
		internal Vector2 m_colorSpeedRange = new Vector2(0, 1);
		bool m_playing;

		public ShapeModule shape { get { return new ShapeModule { m_ps = this }; } }
		public RotationOverLifetimeModule rotationOverLifetime { get { return new RotationOverLifetimeModule { m_ps = this }; } }
		public bool enableEmission { get { return m_emission; } set { m_emission = value; } }
		public bool loop { get; set; } = true;
		public float duration { get; set; } = 5;
		public float startSpeed { get; set; } = 5;
		public float startSize { get; set; } = 1;
		public float startRotation { get; set; }
		/// <summary>
		/// time is only a stored value in this stub; Unity advances it as the system plays, but
		/// nothing here changes it except the setter.
		/// </summary>
		public float time { get; set; }
		/// <summary>
		/// In Unity a non-looping system reports isPlaying as true after Play until its particles
		/// finish; in this stub isPlaying is false whenever loop is off, even right after Play.
		/// </summary>
		public bool isPlaying { get { return m_playing && loop; } }
		public bool isPaused { get; private set; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { m_playing = true; isPaused = false; if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_playing = false; if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false); }
		public void Pause() { Pause(true); }
		/// <summary>
		/// Pause here leaves the playing flag set, so isPlaying stays true while paused, whereas
		/// Unity reports isPlaying as false for a paused system.
		/// </summary>
		public void Pause(bool withChildren) { isPaused = true; if (withChildren) foreach (ParticleSystem p in Children()) p.Pause(false); }
		/// <summary>
		/// Clear does nothing in this stub, whereas Unity removes the particles that are alive.
		/// </summary>
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
		ParticleSystem[] Children() { return Array.FindAll(GetComponentsInChildren<ParticleSystem>(true), p => p != this); }
	}


	public class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
		public void Emit() { }
		public void Emit(int count) { }
	}
	public sealed class EllipsoidParticleEmitter : ParticleEmitter { }
	public sealed class ParticleAnimator : Component
	{
	}
}
