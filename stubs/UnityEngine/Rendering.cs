// Stand-in for the Unity engine (part 6: renderers, materials, textures, camera, audio, particles; no rendering).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[0];
		[NonSerialized] HashSet<Material> owned = new();
		/// <summary>
		/// Unity's isVisible means seen by some camera; here it only checks enabled and active.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Material sharedMaterial
		{
			get => mats.Length > 0 ? mats[0] : null;
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
		}
		Material Own(int i)
		{
			var m = mats[i];
			if (m != null && !owned.Contains(m)) { mats[i] = new Material(m) { name = m.name + " (Instance)" }; owned.Add(mats[i]); }
			return mats[i];
		}
		public Material material { get => mats.Length > 0 ? Own(0) : null; set => sharedMaterial = value; }
	}
	public class MeshRenderer : Renderer { }
	public class TrailRenderer : Renderer { }
	public class LineRenderer : Renderer
	{
		Vector3[] pts = new Vector3[0];
		public float startWidth = 1, endWidth = 1;
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetVertexCount(int count) => Array.Resize(ref pts, count);
		public void SetPosition(int i, Vector3 p) => pts[i] = p;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new();
		static readonly Dictionary<string, object> globals = new();
		public static Shader Find(string name) { if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name }; return s; }
		public static void SetGlobalFloat(string name, float value) => globals[name] = value;
		public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out var v) && v is float f ? f : 0;
		internal static void Reset() { found.Clear(); globals.Clear(); }
	}

	public class Material : Object
	{
		Dictionary<string, object> props = new();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; props = new Dictionary<string, object>(source.props); name = source.name; }
		internal override Object CloneAsset() => new Material(this) { name = name + "(Clone)" };
		T Get<T>(string n) => props.TryGetValue(n, out var v) && v is T t ? t : default;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public void SetFloat(string n, float v) => props[n] = v;
		public void SetColor(string n, Color v) => props[n] = v;
		public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : n == "_Color" ? Color.white : default;
		public void SetTexture(string n, Texture t) => props[n] = t;
		public Texture GetTexture(string n) => Get<Texture>(n);
		public void SetTextureOffset(string n, Vector2 v) => props[n + "_ST_offset"] = v;
	}

	public enum TextureWrapMode { Clamp = 1 }
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		// size from the PNG header; no pixels are kept
		public bool LoadImage(byte[] data)
		{
			// Only PNG data is accepted, so a JPG leaves the 2 by 2 size and returns false, unlike
			// Unity, which decodes both formats and keeps their pixels.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class Font : Object
	{
		public Font(string name) { this.name = name; }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { var s = Encoding.UTF8.GetString(data); return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s; } }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5, depth;
		public bool orthographic;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
		public int cullingMask = -1;
		float? asp;
		public float aspect { get => asp ?? (float)Screen.width / Screen.height; set => asp = value; }
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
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
	}

	public class Canvas : Behaviour { }

	public class ParticleSystem : Component
	{
		public int particleCount, maxParticles = 1000;
		/// <summary>
		/// Emit only raises a counter that nothing lowers; no particles move or die.
		/// </summary>
		public void Emit(int count) => particleCount = Math.Min(maxParticles, particleCount + count);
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
	}
	public class AudioBehaviour : Behaviour { }
	public class AudioListener : AudioBehaviour { }
	public class AudioSource : AudioBehaviour
	{
		public AudioClip clip;
		float vol = 1;
		public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
		public float pitch = 1;
		public bool loop, playOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] float start;
		float Elapsed => (Time.unscaledTime - start) * Math.Abs(pitch);
		public bool isPlaying => playing && clip != null && (loop || Elapsed < clip.length);
		public void Play() { playing = true; start = Time.unscaledTime; }
		/// <summary>
		/// Plays nothing and leaves isPlaying unchanged, unlike Unity.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { playing = false; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		/// <summary>
		/// These draw nothing; color and matrix are only stored.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawSphere(Vector3 c, float r) { }
		public static void DrawWireSphere(Vector3 c, float r) { }
		public static void DrawWireCube(Vector3 c, Vector3 s) { }
	}
}
