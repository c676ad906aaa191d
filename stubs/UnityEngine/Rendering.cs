// Stands in for the engine's rendering API: cameras, renderers, materials, textures; they keep the values set on them and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum CameraType { Game = 1, SceneView = 2, Preview = 4, VR = 8 }
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, ETC_RGB4 = 34 }
	public enum CubemapFace { Unknown = -1, PositiveX, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;
		public Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; m_pixels = new Color[width * height]; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		public TextureFormat format { get; private set; }
		/// <summary>
		/// ReadPixels copies nothing, and Apply and Compress change nothing here, unlike Unity,
		/// where ReadPixels reads the active render target into the texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Compress(bool highQuality) { }
		public bool Resize(int w, int h) { width = w; height = h; m_pixels = new Color[w * h]; return true; }
		/// <summary>
		/// Returns an empty array, unlike Unity, which returns the texture encoded as JPG data.
		/// </summary>
		public byte[] EncodeToJPG() { return new byte[0]; }
		public byte[] EncodeToJPG(int quality) { return new byte[0]; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		public int depth { get; set; }
		public static RenderTexture active { get; set; }
		/// <summary>
		/// Allocates nothing and always returns true, unlike Unity, which creates the GPU texture
		/// and can fail.
		/// </summary>
		public bool Create() { return true; }
		public void Release() { }
	}

	public struct RenderBuffer { }

	public struct RenderTargetSetup
	{
		public RenderBuffer[] color;
		public RenderBuffer depth;
		public int mipLevel;
		public CubemapFace cubemapFace;
		public Rendering.RenderBufferLoadAction[] colorLoad;
		public Rendering.RenderBufferStoreAction[] colorStore;
		public Rendering.RenderBufferLoadAction depthLoad;
		public Rendering.RenderBufferStoreAction depthStore;
		public RenderTargetSetup(RenderBuffer color, RenderBuffer depth) : this(new[] { color }, depth) { }
		public RenderTargetSetup(RenderBuffer color, RenderBuffer depth, int mipLevel) : this(new[] { color }, depth, mipLevel) { }
		public RenderTargetSetup(RenderBuffer color, RenderBuffer depth, int mipLevel, CubemapFace face) : this(new[] { color }, depth, mipLevel, face) { }
		public RenderTargetSetup(RenderBuffer[] color, RenderBuffer depth) : this(color, depth, 0) { }
		public RenderTargetSetup(RenderBuffer[] color, RenderBuffer depth, int mipLevel) : this(color, depth, mipLevel, CubemapFace.Unknown) { }
		public RenderTargetSetup(RenderBuffer[] color, RenderBuffer depth, int mip, CubemapFace face)
		{
			this.color = color; this.depth = depth; mipLevel = mip; cubemapFace = face;
			colorLoad = new Rendering.RenderBufferLoadAction[color.Length];
			colorStore = new Rendering.RenderBufferStoreAction[color.Length];
			depthLoad = Rendering.RenderBufferLoadAction.Load; depthStore = Rendering.RenderBufferStoreAction.Store;
		}
		public RenderTargetSetup(RenderBuffer[] color, RenderBuffer depth, int mip, CubemapFace face, Rendering.RenderBufferLoadAction[] colorLoad, Rendering.RenderBufferStoreAction[] colorStore, Rendering.RenderBufferLoadAction depthLoad, Rendering.RenderBufferStoreAction depthStore)
		{
			this.color = color; this.depth = depth; mipLevel = mip; cubemapFace = face;
			this.colorLoad = colorLoad; this.colorStore = colorStore; this.depthLoad = depthLoad; this.depthStore = depthStore;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, float> s_floats = new Dictionary<string, float>();
		static readonly Dictionary<string, Vector4> s_vectors = new Dictionary<string, Vector4>();
		public static int globalMaximumLOD { get; set; }
		public int renderQueue { get; set; } = 2000;
		public bool isSupported { get { return true; } }
		/// <summary>
		/// Any name gives a new shader here, unlike Unity, which returns null when no shader of
		/// that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static void SetGlobalFloat(string name, float value) { s_floats[name] = value; }
		public static void SetGlobalVector(string name, Vector4 value) { s_vectors[name] = value; }
		public static void EnableKeyword(string keyword) { }
		public static void DisableKeyword(string keyword) { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
		readonly HashSet<string> m_keywords = new HashSet<string>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; m_values = new Dictionary<string, object>(source.m_values); m_keywords = new HashSet<string>(source.m_keywords); }
		public Material(string contents) { }
		internal Material() { }
		public Shader shader { get; set; }
		public int renderQueue { get; set; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string key, T def) { object v; return m_values.TryGetValue(key, out v) && v is T ? (T)v : def; }
		/// <summary>
		/// Always true, unlike Unity, which returns false when the material's shader has no
		/// property of that name.
		/// </summary>
		public bool HasProperty(string name) { return true; }
		public void SetColor(string name, Color value) { m_values[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetFloat(string name, float value) { m_values[name] = value; }
		public void SetInt(string name, int value) { m_values[name] = (float)value; }
		public int GetInt(string name) { return (int)Get(name, 0f); }
		public void SetVector(string name, Vector4 value) { m_values[name] = value; }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		public void SetMatrix(string name, Matrix4x4 value) { m_values[name] = value; }
		public void SetTexture(string name, Texture value) { m_values[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetTextureOffset(string name, Vector2 value) { m_values[name + "_ST_offset"] = value; }
		public void SetTextureScale(string name, Vector2 value) { m_values[name + "_ST_scale"] = value; }
		public void EnableKeyword(string keyword) { m_keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_keywords.Remove(keyword); }
		/// <summary>
		/// Always true with nothing bound, unlike Unity, where false means the pass should not be
		/// rendered.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; }
		public Color[] colors { get; set; }
		public Bounds bounds { get; set; }
		public void Clear() { vertices = null; colors = null; }
	}

	public class Renderer : Component
	{
		Material[] m_materials = { new Material() };
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Here material and sharedMaterial are one object, unlike Unity, where reading material
		/// gives this renderer its own copy of the shared material.
		/// </summary>
		public Material material { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { m_materials = new[] { value }; } }
		/// <summary>
		/// Returns the stored array itself, unlike Unity, which returns a copy of the array.
		/// </summary>
		public Material[] materials { get { return m_materials; } set { m_materials = value ?? new Material[0]; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		/// <summary>
		/// A zero-size box at the transform's position, unlike Unity, which gives the world-space
		/// box around what the renderer draws.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Transform rootBone { get; set; }
	}
	public class LineRenderer : Renderer
	{
		readonly List<Vector3> m_positions = new List<Vector3>();
		public int positionCount { get { return m_positions.Count; } set { while (m_positions.Count < value) m_positions.Add(Vector3.zero); if (m_positions.Count > value) m_positions.RemoveRange(value, m_positions.Count - value); } }
		public void SetPosition(int index, Vector3 position) { if (index >= m_positions.Count) positionCount = index + 1; m_positions[index] = position; }
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public Color color { get; set; }
		public int fontSize { get; set; }
		public TextAnchor anchor { get; set; }
	}

	public class Light : Behaviour
	{
		public Color color { get; set; }
		public float intensity { get; set; }
		public float range { get; set; }
	}
	public sealed class FlareLayer : Behaviour { }

	public class Camera : Behaviour
	{
		static readonly List<Camera> s_all = new List<Camera>();
		public Camera() { s_all.Add(this); }
		public static Camera main
		{
			get
			{
				foreach (Camera c in s_all.ToArray())
					if (c != null && c.isActiveAndEnabled && c.tag == "MainCamera") return c;
				return null;
			}
		}
		/// <summary>
		/// Always the same as main here, unlike Unity, where current is the camera now rendering.
		/// </summary>
		public static Camera current { get { return main; } }
		public float fieldOfView { get; set; } = 60;
		internal float nearClipPlane { get; set; } = 0.3f;
		internal float farClipPlane { get; set; } = 1000;
		public bool orthographic { get; set; }
		internal float orthographicSize { get; set; } = 5;
		public float depth { get; set; }
		public float aspect { get { Rect r = pixelRect; return r.height == 0 ? 1 : r.width / r.height; } }
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		internal Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }

		internal Matrix4x4 worldToCameraMatrix { get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; } }
		internal Matrix4x4 projectionMatrix
		{
			get
			{
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float h = orthographicSize, w = h * aspect;
				return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
			}
		}
		internal Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = worldToCameraMatrix.MultiplyPoint3x4(p);
			Vector4 clip = projectionMatrix * new Vector4(c.x, c.y, c.z, 1);
			float w = clip.w == 0 ? 1 : clip.w;
			return new Vector3(clip.x / w * 0.5f + 0.5f, clip.y / w * 0.5f + 0.5f, -c.z);
		}
		internal Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
			Vector3 near = inv.MultiplyPoint(new Vector3(v.x * 2 - 1, v.y * 2 - 1, -1)), far = inv.MultiplyPoint(new Vector3(v.x * 2 - 1, v.y * 2 - 1, 1));
			Vector3 eye = transform.position, fwd = transform.forward;
			float dn = Vector3.Dot(near - eye, fwd), df = Vector3.Dot(far - eye, fwd);
			return near + (far - near) * (df == dn ? 0 : (v.z - dn) / (df - dn));
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
		internal Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		internal Vector3 ScreenToViewportPoint(Vector3 p) { Rect r = pixelRect; return new Vector3(r.width == 0 ? 0 : (p.x - r.x) / r.width, r.height == 0 ? 0 : (p.y - r.y) / r.height, p.z); }
		internal Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 a = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), b = ViewportToWorldPoint(new Vector3(v.x, v.y, farClipPlane));
			return new Ray(a, b - a);
		}
		public Ray ScreenPointToRay(Vector3 p) { return ViewportPointToRay(ScreenToViewportPoint(p)); }
		/// <summary>
		/// Draws nothing, unlike Unity, which renders the camera when this is called.
		/// </summary>
		public void Render() { }
	}

	public sealed class RenderSettings
	{
		public static bool fog { get; set; }
		public static FogMode fogMode { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Color ambientLight { get; set; }
	}

	public sealed class LightmapData
	{
	}
	public sealed class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	public class Graphics
	{
		/// <summary>
		/// Every Blit overload does nothing, unlike Unity, which draws the source through the
		/// material into the destination.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void Blit(Texture source, Material mat) { }
	}

	public sealed class GL
	{
		public const int LINES = 1;
		/// <summary>
		/// All GL calls do nothing, unlike Unity, where they issue immediate-mode drawing.
		/// </summary>
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Vertex(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void Color(Color c) { }
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void MultMatrix(Matrix4x4 m) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		/// <summary>
		/// Gizmo draw calls do nothing, unlike Unity, which draws them in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
		public static void DrawFrustum(Vector3 center, float fov, float maxRange, float minRange, float aspect) { }
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowSamplingMode { CompareDepths, RawDepth }
	public enum ReflectionCubemapCompression { Uncompressed, Compressed, Auto }
	public enum RenderBufferLoadAction { Load, DontCare = 2 }
	public enum RenderBufferStoreAction { Store, DontCare }
	public enum BuiltinShaderType { DeferredShading, DeferredReflections, LegacyDeferredLighting, ScreenSpaceShadows, DepthNormals, MotionVectors, LightHalo, LensFlare }
	public enum BuiltinShaderMode { Disabled, UseBuiltin, UseCustom }
	public sealed class GraphicsSettings : Object
	{
		static readonly System.Collections.Generic.Dictionary<BuiltinShaderType, Shader> s_shaders = new System.Collections.Generic.Dictionary<BuiltinShaderType, Shader>();
		static readonly System.Collections.Generic.Dictionary<BuiltinShaderType, BuiltinShaderMode> s_modes = new System.Collections.Generic.Dictionary<BuiltinShaderType, BuiltinShaderMode>();
		public static void SetCustomShader(BuiltinShaderType type, Shader shader) { s_shaders[type] = shader; }
		public static Shader GetCustomShader(BuiltinShaderType type) { Shader s; return s_shaders.TryGetValue(type, out s) ? s : null; }
		public static void SetShaderMode(BuiltinShaderType type, BuiltinShaderMode mode) { s_modes[type] = mode; }
		public static BuiltinShaderMode GetShaderMode(BuiltinShaderType type) { BuiltinShaderMode m; return s_modes.TryGetValue(type, out m) ? m : BuiltinShaderMode.UseBuiltin; }
	}
}
