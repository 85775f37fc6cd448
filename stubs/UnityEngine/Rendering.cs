// Stand-in for the Unity engine (part 6: renderers, meshes, materials, textures, camera, audio, particles; no rendering).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true, receiveShadows = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		Material[] mats = new Material[0];
		[NonSerialized] HashSet<Material> owned = new();
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
		public Material sharedMaterial
		{
			get => mats.Length > 0 ? mats[0] : null;
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
		public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
		Material Own(int i)
		{
			var m = mats[i];
			if (m != null && !owned.Contains(m)) { mats[i] = new Material(m) { name = m.name + " (Instance)" }; owned.Add(mats[i]); }
			return mats[i];
		}
		public Material material { get => mats.Length > 0 ? Own(0) : null; set => sharedMaterial = value; }
		public Material[] materials
		{
			get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
			set => mats = (Material[])value.Clone();
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }
	public class TrailRenderer : Renderer
	{
		public float time = 5, startWidth = 1, endWidth = 1, minVertexDistance = 0.1f;
		public bool autodestruct;
		public Color startColor = Color.white, endColor = Color.white;
		public void Clear() { }
	}
	public class LineRenderer : Renderer
	{
		Vector3[] pts = new Vector3[0];
		public bool useWorldSpace = true;
		public float startWidth = 1, endWidth = 1;
		public Color startColor = Color.white, endColor = Color.white;
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetVertexCount(int count) => Array.Resize(ref pts, count);
		public int positionCount { get => pts.Length; set => SetVertexCount(value); }
		public int numPositions { get => pts.Length; set => SetVertexCount(value); }
		public void SetPosition(int i, Vector3 p) => pts[i] = p;
		public Vector3 GetPosition(int i) => pts[i];
		public void SetPositions(Vector3[] p) { pts = (Vector3[])p.Clone(); }
		public int GetPositions(Vector3[] p) { Array.Copy(pts, p, Math.Min(p.Length, pts.Length)); return pts.Length; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] Mesh own;
		public Mesh mesh
		{
			get { if (sharedMesh != null && sharedMesh != own) { own = sharedMesh.Copy(); sharedMesh = own; } return sharedMesh; }
			set { sharedMesh = value; own = value; }
		}
	}
	public sealed class Mesh : Object
	{
		Vector3[] v = new Vector3[0], n = new Vector3[0];
		Vector2[] u = new Vector2[0], u2 = new Vector2[0];
		Color[] c = new Color[0];
		Vector4[] tg = new Vector4[0];
		int[] tri = new int[0];
		public Bounds bounds;
		public Mesh() { }
		internal Mesh Copy() { var m = (Mesh)MemberwiseClone(); m.id = NewId(); m.name = name + " Instance"; return m; }
		public Vector3[] vertices { get => (Vector3[])v.Clone(); set { v = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get => (Vector3[])n.Clone(); set => n = (Vector3[])value.Clone(); }
		public Vector4[] tangents { get => (Vector4[])tg.Clone(); set => tg = (Vector4[])value.Clone(); }
		public Vector2[] uv { get => (Vector2[])u.Clone(); set => u = (Vector2[])value.Clone(); }
		public Vector2[] uv2 { get => (Vector2[])u2.Clone(); set => u2 = (Vector2[])value.Clone(); }
		public Color[] colors { get => (Color[])c.Clone(); set => c = (Color[])value.Clone(); }
		public Color32[] colors32 { get => c.Select(x => (Color32)x).ToArray(); set => c = value.Select(x => (Color)x).ToArray(); }
		public int[] triangles { get => (int[])tri.Clone(); set => tri = (int[])value.Clone(); }
		public int vertexCount => v.Length;
		public int subMeshCount { get; set; } = 1;
		public int[] GetTriangles(int sub) => triangles;
		public void SetTriangles(int[] t, int sub) => triangles = t;
		public void SetVertices(List<Vector3> l) => vertices = l.ToArray();
		public void SetColors(List<Color> l) => colors = l.ToArray();
		public void SetUVs(int ch, List<Vector2> l) { if (ch == 0) uv = l.ToArray(); else uv2 = l.ToArray(); }
		public void Clear() { v = new Vector3[0]; n = new Vector3[0]; u = new Vector2[0]; u2 = new Vector2[0]; c = new Color[0]; tri = new int[0]; tg = new Vector4[0]; }
		public void RecalculateBounds()
		{
			if (v.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(v[0], Vector3.zero); foreach (var p in v) b.Encapsulate(p); bounds = b;
		}
		public void RecalculateNormals() { n = Enumerable.Repeat(Vector3.back, v.Length).ToArray(); }
		public void MarkDynamic() { }
		public void UploadMeshData(bool markNoLongerReadable) { }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new();
		static readonly Dictionary<string, object> globals = new();
		public static Shader Find(string name) { if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name }; return s; }
		public static void SetGlobalFloat(string name, float value) => globals[name] = value;
		public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out var v) && v is float f ? f : 0;
		public static void SetGlobalInt(string name, int value) => globals[name] = (float)value;
		public static int GetGlobalInt(string name) => (int)GetGlobalFloat(name);
		public static void SetGlobalColor(string name, Color value) => globals[name] = value;
		public static Color GetGlobalColor(string name) => globals.TryGetValue(name, out var v) && v is Color c ? c : default;
		public static void SetGlobalVector(string name, Vector4 value) => globals[name] = value;
		public static void SetGlobalTexture(string name, Texture value) => globals[name] = value;
		public static int PropertyToID(string name) => name.GetHashCode();
		public bool isSupported => true;
		public int renderQueue = 2000;
		internal static void Reset() { found.Clear(); globals.Clear(); }
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new();
		public Shader shader;
		public int renderQueue = -1;
		public string[] shaderKeywords = new string[0];
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); name = source.name; renderQueue = source.renderQueue; shaderKeywords = (string[])source.shaderKeywords.Clone(); }
		internal override Object CloneAsset() => new Material(this) { name = name + "(Clone)" };
		T Get<T>(string n) => props.TryGetValue(n, out var v) && v is T t ? t : default;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
		public bool HasProperty(string n) => props.ContainsKey(n) || n == "_Color" || n == "_MainTex";
		public void SetFloat(string n, float v) => props[n] = v;
		public float GetFloat(string n) => Get<float>(n);
		public void SetInt(string n, int v) => props[n] = (float)v;
		public int GetInt(string n) => (int)Get<float>(n);
		public void SetColor(string n, Color v) => props[n] = v;
		public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : n == "_Color" ? Color.white : default;
		public void SetVector(string n, Vector4 v) => props[n] = v;
		public Vector4 GetVector(string n) => Get<Vector4>(n);
		public void SetTexture(string n, Texture t) => props[n] = t;
		public Texture GetTexture(string n) => Get<Texture>(n);
		public void SetTextureOffset(string n, Vector2 v) => props[n + "_ST_offset"] = v;
		public Vector2 GetTextureOffset(string n) => Get<Vector2>(n + "_ST_offset");
		public void SetTextureScale(string n, Vector2 v) => props[n + "_ST_scale"] = v;
		public Vector2 GetTextureScale(string n) => props.TryGetValue(n + "_ST_scale", out var v) ? (Vector2)v : Vector2.one;
		public void CopyPropertiesFromMaterial(Material m) { props = new Dictionary<string, object>(m.props); }
		public void EnableKeyword(string k) { if (!shaderKeywords.Contains(k)) shaderKeywords = shaderKeywords.Append(k).ToArray(); }
		public void DisableKeyword(string k) => shaderKeywords = shaderKeywords.Where(x => x != k).ToArray();
		public bool IsKeywordEnabled(string k) => shaderKeywords.Contains(k);
	}

	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ETC_RGB4 = 34 }
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
		public float mipMapBias;
	}
	public class Texture2D : Texture
	{
		public TextureFormat format = TextureFormat.RGBA32;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
		// size from the PNG header; no pixels are kept
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }
		public void SetPixel(int x, int y, Color c) { }
		public Color GetPixel(int x, int y) => Color.white;
		public void SetPixels(Color[] c) { }
		public Color[] GetPixels() => Enumerable.Repeat(Color.white, width * height).ToArray();
		public bool Resize(int w, int h) { width = w; height = h; return true; }
		public static Texture2D whiteTexture => new Texture2D(4, 4);
		public static Texture2D blackTexture => new Texture2D(4, 4);
	}
	public class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; } }

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material;
		public bool dynamic => true;
		public int fontSize = 16;
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { var s = Encoding.UTF8.GetString(data); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
		public byte[] bytes => (byte[])data.Clone();
		public override string ToString() => text;
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5, depth;
		public bool orthographic;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public int cullingMask = -1;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		float? asp;
		public float aspect { get => asp ?? (float)Screen.width / Screen.height; set => asp = value; }
		public void ResetAspect() { asp = null; }
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (var c in allCameras) { if (c.gameObject.tag == "MainCamera") return c; first ??= c; }
				return first;
			}
		}
		public static Camera current => main;
		public static Camera[] allCameras => Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.comps.OfType<Camera>()).Where(c => c.enabled).ToArray();
		public static int allCamerasCount => allCameras.Length;
		// half extents of the view at camera-space depth z
		Vector2 Half(float z) { float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z; return new Vector2(h * aspect, h); }
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			var h = Half(l.z);
			return new Vector3(l.x / h.x * 0.5f + 0.5f, l.y / h.y * 0.5f + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			var h = Half(v.z);
			return transform.position + transform.rotation * new Vector3((v.x * 2 - 1) * h.x, (v.y * 2 - 1) * h.y, v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
		public Ray ViewportPointToRay(Vector3 v)
		{
			var o = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
		public void Render() { }
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public bool overrideSorting, pixelPerfect;
		public float planeDistance = 100, scaleFactor = 1;
	}

	public class Light : Behaviour { public Color color = Color.white; public float intensity = 1, range = 10; }

	public struct MinMaxCurve
	{
		public float constant;
		public MinMaxCurve(float c) { constant = c; }
		public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
	}
	public class ParticleSystem : Component
	{
		public int particleCount, maxParticles = 1000;
		public bool isPlaying, isPaused, loop = true, playOnAwake = true;
		public float duration = 5, startLifetime = 5, startSpeed = 5, startSize = 1, startRotation, startDelay, emissionRate = 10, gravityModifier, playbackSpeed = 1, time;
		public Color startColor = Color.white;
		bool emissionEnabled = true;
		public bool isStopped => !isPlaying && particleCount == 0;
		public bool isEmitting => isPlaying;
		public void Emit(int count) => particleCount = Math.Min(maxParticles, particleCount + count);
		public void Play() => Play(true);
		public void Play(bool withChildren) { isPlaying = true; isPaused = false; }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) => isPlaying = false;
		public void Pause(bool withChildren = true) => isPaused = true;
		public void Clear(bool withChildren = true) => particleCount = 0;
		public void Simulate(float t, bool withChildren = true, bool restart = true) { }
		public bool IsAlive(bool withChildren = true) => isPlaying || particleCount > 0;
		public EmissionModule emission => new EmissionModule(this);
		public struct EmissionModule
		{
			readonly ParticleSystem ps;
			internal EmissionModule(ParticleSystem p) { ps = p; }
			public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
			public MinMaxCurve rate { get => ps.emissionRate; set => ps.emissionRate = value.constant; }
			public MinMaxCurve rateOverTime { get => ps.emissionRate; set => ps.emissionRate = value.constant; }
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }
		public int samples { get; private set; }
		public int frequency { get; private set; } = 44100;
		public int channels { get; private set; } = 1;
		internal static AudioClip FromWav(string name, byte[] b)
		{
			var c = new AudioClip { name = name };
			int bits = 16, dataLen = 0;
			for (int i = 12; i + 8 <= b.Length;)
			{
				string id = Encoding.ASCII.GetString(b, i, 4); int size = BitConverter.ToInt32(b, i + 4);
				if (id == "fmt " && i + 24 <= b.Length) { c.channels = BitConverter.ToInt16(b, i + 10); c.frequency = BitConverter.ToInt32(b, i + 12); bits = BitConverter.ToInt16(b, i + 22); }
				if (id == "data") { dataLen = Math.Min(size, b.Length - i - 8); break; }
				i += 8 + size + (size & 1);
			}
			int frame = Math.Max(1, c.channels * bits / 8);
			c.samples = dataLen / frame;
			c.length = c.frequency > 0 ? (float)c.samples / c.frequency : 0;
			return c;
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency };
	}
	public class AudioBehaviour : Behaviour { }
	public class AudioListener : AudioBehaviour { public static float volume = 1; public static bool pause; }
	public class AudioSource : AudioBehaviour
	{
		public AudioClip clip;
		float vol = 1;
		public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
		public float pitch = 1, spatialBlend, panStereo, minDistance = 1, maxDistance = 500, dopplerLevel = 1;
		public int priority = 128;
		public bool loop, mute, playOnAwake = true, ignoreListenerPause, ignoreListenerVolume, bypassEffects;
		[NonSerialized] bool playing, paused;
		[NonSerialized] float start;
		float Elapsed => (Time.unscaledTime - start) * Math.Abs(pitch);
		public bool isPlaying => playing && !paused && clip != null && (loop || Elapsed < clip.length);
		public float time
		{
			get => !isPlaying || clip == null ? 0 : clip.length > 0 ? Elapsed % clip.length : 0;
			set => start = Time.unscaledTime - value / Math.Max(1e-6f, Math.Abs(pitch));
		}
		public void Play() { playing = true; paused = false; start = Time.unscaledTime; }
		public void Play(ulong delay) => Play();
		public void PlayDelayed(float delay) => Play();
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { playing = false; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }
		public static void PlayClipAtPoint(AudioClip c, Vector3 p, float volume = 1) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawRay(Vector3 a, Vector3 d) { }
		public static void DrawSphere(Vector3 c, float r) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
		public static void DrawCube(Vector3 c, Vector3 s) { }
		public static void DrawWireCube(Vector3 c, Vector3 s) { }
		public static void DrawIcon(Vector3 c, string name, bool allowScaling = true) { }
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }
	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray, ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
		public static float fogDensity = 0.01f, fogStartDistance, fogEndDistance = 300, ambientIntensity = 1;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Material skybox;
	}
	public static class QualitySettings
	{
		static int level = 2;
		public static int antiAliasing, vSyncCount = 1, pixelLightCount = 1;
		public static float shadowDistance = 40, lodBias = 1;
		public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int i, bool applyExpensiveChanges = true) => level = i;
	}
}
